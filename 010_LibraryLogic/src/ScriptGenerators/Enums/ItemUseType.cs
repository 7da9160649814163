/*
 * Ways an item can be used, taken by script generation and by item drops.
 */
namespace Library.Logic.ScriptGenerators.Enums
{
    public enum ItemUseType
    {
        DragAndDrop,
        SendTo3dsMax,
        EnvironmentMap,
        ToSelectedObjects,
        ToSlateMaterialEditor,
        ToCompactMaterialEditor
    }
}
