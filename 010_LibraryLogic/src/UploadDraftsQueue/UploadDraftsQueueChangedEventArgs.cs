using Library.Domain.Models;

namespace Library.Logic.UploadDraftsQueue;

/// <summary>
/// Класс аргументов изменения коллекции отложенной загрузки объектов.
/// </summary>
public class UploadDraftsQueueChangedEventArgs: EventArgs {
	/// <summary>
	/// Показывает, что изменения произошли в колекции объектов проводника.
	/// </summary>
	public bool IsCollectionsChanged { get; }

	/// <summary>
	/// Элементы загрузчика.
	/// </summary>
	public IReadOnlyCollection<UploaderModelItem> UploaderItems { get; }

	/// <summary>
	/// Элементы персонального проводника.
	/// </summary>
	public IReadOnlyCollection<PersonalUploaderModelItem> UploaderPersonalItems { get; }


	/// <summary>
	/// Конструктор класса аргументов отложенной загрузки объекта.
	/// </summary>
	public UploadDraftsQueueChangedEventArgs(
		bool isCollectionsChanged,
		IReadOnlyCollection<UploaderModelItem> uploaderItems,
		IReadOnlyCollection<PersonalUploaderModelItem> uploaderPersonalItems) {
		// The collections are stored by reference, not copied. The flag and the two collections
		// are set independently, and nothing here checks them against each other.
		IsCollectionsChanged = isCollectionsChanged;
		UploaderItems = uploaderItems;
		UploaderPersonalItems = uploaderPersonalItems;
	}
}
