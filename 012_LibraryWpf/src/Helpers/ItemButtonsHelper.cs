/*
 * Computes button visibility flags from arrays of loosely typed values. Each public method checks
 * a minimum count and pattern-matches the fixed leading slots to their expected types, throwing
 * InvalidOperationException on any mismatch. It then combines those slots into a main condition,
 * XORs that with inverseMainValue, and ANDs the result with a check that every trailing value
 * equals lastParametersCanBe. Because C# binds ^ tighter than &&, the inversion applies only to
 * the main condition, never to the trailing check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library.Domain.Models;

namespace Library.Wpf.Helpers;

public static class ItemButtonsHelper
{
    /// <summary>
    /// Number of fixed leading slots each method reads; any values beyond them are treated as
    /// trailing booleans.
    /// </summary>
    private const int RequiredParametersCount = 8;
    private const int RequiredOwnerParametersCount = 3;
    private const int RequiredParametersWithModeCount = 9;
    private const int RequiredAdminOrOwnerParametersCount = 4;

    /// <summary>
    /// Slots 0–7 are the ignored hash set, edit-any flag, owned-read flag, item hash, read and edit
    /// authorization flags, active status and access status. When edit authorization is needed, the
    /// main condition is fixReadOwnedItem or a non-Disable status. Otherwise it is true unless the
    /// item is Approved with its hash not ignored, or PartialReadOnly without editAnyItem;
    /// fixReadOwnedItem or needsAuthorizationReadPublicItem forces it true. Example: no
    /// authorization needed, both flags false, Approved and hash not ignored gives false; with
    /// inverseMainValue true and trailing [true] against lastParametersCanBe true, the result is
    /// true.
    /// </summary>
    public static bool CalculateButtonVisibility(bool inverseMainValue, bool lastParametersCanBe, object?[] values)
    {
        if (values.Length < RequiredParametersCount)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonVisibility)} parameters must be at least {RequiredParametersCount}");
        }

        if (values[0] is not ICollection<string> ignoredHashes ||
            values[1] is not bool editAnyItem ||
            values[2] is not bool fixReadOwnedItem ||
            values[3] is not string hash ||
            values[4] is not bool needsAuthorizationReadPublicItem ||
            values[5] is not bool needsAuthorizationEditItem ||
            values[6] is not ItemActiveStatus activeStatus ||
            values[7] is not ItemAccessStatus accessStatus)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonVisibility)} first {RequiredParametersCount} parameters is invalid");
        }

        // The projection is lazy. It runs only if the main part is true, since && short-circuits,
        // and it stops at the first value that differs, so a non-bool trailing value may never
        // throw. With no trailing values, All returns true.
        IEnumerable<bool> lastParameters = values.Skip(RequiredParametersCount).Select(value => value is bool boolValue
            ? boolValue
            : throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonVisibility)} last parameters is invalid"));
        return (needsAuthorizationEditItem
                    ? fixReadOwnedItem || activeStatus != ItemActiveStatus.Disable
                    : fixReadOwnedItem || needsAuthorizationReadPublicItem ||
                      !((accessStatus == ItemAccessStatus.Approved && !ignoredHashes.Contains(hash)) ||
                        (accessStatus == ItemAccessStatus.PartialReadOnly && !editAnyItem))) ^ inverseMainValue
               && lastParameters.All(b => b == lastParametersCanBe);
    }

    /// <summary>
    /// Same rules as CalculateButtonVisibility, plus slot 8 holding the current mode; trailing
    /// booleans start at index 9.
    /// </summary>
    public static bool CalculateButtonWithModeVisibility(
        bool inverseMainValue,
        bool lastParametersCanBe,
        object mode,
        bool inverseMode,
        object?[] values)
    {
        if (values.Length < RequiredParametersWithModeCount)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonWithModeVisibility)} parameters must be at least {RequiredParametersWithModeCount}");
        }

        if (values[0] is not ICollection<string> ignoredHashes ||
            values[1] is not bool editAnyItem ||
            values[2] is not bool fixReadOwnedItem ||
            values[3] is not string hash ||
            values[4] is not bool needsAuthorizationReadPublicItem ||
            values[5] is not bool needsAuthorizationEditItem ||
            values[6] is not ItemActiveStatus activeStatus ||
            values[7] is not ItemAccessStatus accessStatus)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonWithModeVisibility)} first {RequiredParametersWithModeCount} parameters is invalid");
        }

        object? current = values[8];
        IEnumerable<bool> lastParameters = values.Skip(RequiredParametersWithModeCount)
                                                 .Select(value => value is bool boolValue
                                                     ? boolValue
                                                     : throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonWithModeVisibility)} last parameters is invalid"));
        // The mode term, current equal to mode XOR inverseMode, is ORed only into the branch where
        // edit authorization is not needed; when needsAuthorizationEditItem is true, the mode has
        // no effect. Example: inverseMode false and current equal to mode makes that branch true
        // regardless of access status.
        return (needsAuthorizationEditItem
                    ? fixReadOwnedItem || activeStatus != ItemActiveStatus.Disable
                    : fixReadOwnedItem || needsAuthorizationReadPublicItem ||
                      !((accessStatus == ItemAccessStatus.Approved && !ignoredHashes.Contains(hash)) ||
                        (accessStatus == ItemAccessStatus.PartialReadOnly && !editAnyItem)) ||
                      (current!.Equals(mode) ^ inverseMode)) ^ inverseMainValue
               && lastParameters.All(b => b == lastParametersCanBe);
    }

    /// <summary>
    /// Slots are hasOwnItems, canPrivateEdit and the active status. The main condition holds when
    /// the user has own items and the item is not Disable (or ignorePersonalDisabled is set). It
    /// also holds when private editing is allowed and the status is PersonalSuggestedNew,
    /// SuggestedChanging or SuggestedRemove.
    /// </summary>
    public static bool CalculateButtonOwnerVisibility(
        bool inverseMainValue,
        bool lastParametersCanBe,
        bool ignorePersonalDisabled,
        object?[] values)
    {
        if (values.Length < RequiredOwnerParametersCount)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonOwnerVisibility)} parameters must be at least {RequiredOwnerParametersCount}");
        }

        if (values[0] is not bool hasOwnItems ||
            values[1] is not bool canPrivateEdit ||
            values[2] is not ItemActiveStatus itemActiveStatus)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonOwnerVisibility)} first {RequiredOwnerParametersCount} parameters is invalid");
        }

        IEnumerable<bool> lastParameters = values.Skip(RequiredOwnerParametersCount)
                                                 .Select(value => value is bool boolValue
                                                     ? boolValue
                                                     : throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonOwnerVisibility)} last parameters is invalid"));
        // && binds tighter than ||, so the ignorePersonalDisabled check pairs only with
        // hasOwnItems.
        return (hasOwnItems && (ignorePersonalDisabled || itemActiveStatus != ItemActiveStatus.Disable)
                || (canPrivateEdit &&
                    (itemActiveStatus == ItemActiveStatus.PersonalSuggestedNew
                     || itemActiveStatus == ItemActiveStatus.SuggestedChanging
                     || itemActiveStatus == ItemActiveStatus.SuggestedRemove)))
               ^ inverseMainValue
               && lastParameters.All(b => b == lastParametersCanBe);
    }

    /// <summary>
    /// Adds a leading canApprove slot to the owner rule, shifting the others to slots 1–3;
    /// canApprove true makes the main condition true outright. Example: canApprove true,
    /// inverseMainValue false and no trailing values gives true.
    /// </summary>
    public static bool CalculateButtonAdminOrOwnerVisibility(
        bool inverseMainValue,
        bool lastParametersCanBe,
        bool ignorePersonalDisabled,
        object?[] values)
    {
        if (values.Length < RequiredAdminOrOwnerParametersCount)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonAdminOrOwnerVisibility)} parameters must be at least {RequiredAdminOrOwnerParametersCount}");
        }

        if (values[0] is not bool canApprove ||
            values[1] is not bool hasOwnItems ||
            values[2] is not bool canPrivateEdit ||
            values[3] is not ItemActiveStatus itemActiveStatus)
        {
            throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonAdminOrOwnerVisibility)} first {RequiredAdminOrOwnerParametersCount} parameters is invalid");
        }

        IEnumerable<bool> lastParameters = values.Skip(RequiredAdminOrOwnerParametersCount)
                                                 .Select(value => value is bool boolValue
                                                     ? boolValue
                                                     : throw new InvalidOperationException($"For {nameof(ItemButtonsHelper)}.{nameof(CalculateButtonAdminOrOwnerVisibility)} last parameters is invalid"));
        return (canApprove
                || hasOwnItems && (ignorePersonalDisabled || itemActiveStatus != ItemActiveStatus.Disable)
                || (canPrivateEdit &&
                    (itemActiveStatus == ItemActiveStatus.PersonalSuggestedNew
                     || itemActiveStatus == ItemActiveStatus.SuggestedChanging
                     || itemActiveStatus == ItemActiveStatus.SuggestedRemove)))
               ^ inverseMainValue
               && lastParameters.All(b => b == lastParametersCanBe);
    }
}
