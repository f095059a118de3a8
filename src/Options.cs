/*
 * Declares NodeSet, a two-value enum, and OptionsSet, a code enum with explicit numbers. Between
 * them sit five holder classes, each exposing one internal static field that the whole assembly
 * shares.
 */
using System;

namespace IxdaRex
{
    /// <summary>
    /// The values are implicit: keywordsList is 0 and is the default, and pathHandle is 1.
    /// </summary>
    public enum NodeSet
    {
        keywordsList,
        pathHandle
    }

    internal sealed class OptionsDictionary
    {
        internal static System.Windows.Controls.GridViewColumn keywordsList;
    }

    internal sealed class OptionsEventArgs
    {
        internal static System.Windows.Controls.Separator keywordsList;
    }

    internal sealed class OptionsInfoDeviceStream
    {
        internal static Seldevel.ScriptedDOMPage.ControlHtmlElement keywordsList;
    }

    internal sealed class OptionsLayoutDeviceStream
    {
        internal static Seldevel.ExceptionManagement.ExceptionBundle keywordsList;
    }

    internal sealed class OptionsScope
    {
        internal static System.DateTime[] keywordsList;
    }

    /// <summary>
    /// Every number is explicit, so reordering members keeps their values, but renumbering changes
    /// them. After the 0 default the codes run from 11001 to 11018, jump to 11040 through 11045,
    /// and end at 11050. Casting 11019 gives an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    public enum OptionsSet
    {
        keywordsList = 0,
        pathHandle = 11001,
        userData = 11002,
        versionLength = 11003,
        nodeMap = 11004,
        variableList = 11005,
        firstCancel = 11006,
        managerEnabled = 11007,
        nextVariable = 11008,
        previousAddress = 11009,
        dataID = 11010,
        fontList = 11011,
        options = 11012,
        nextUserData = 11013,
        logLength = 11014,
        nameInstance = 11015,
        outputInstance = 11016,
        wrapperHeader = 11017,
        lastId = 11018,
        nodeDisposed = 11040,
        propStoreToken = 11041,
        fontCollection = 11042,
        queryCache = 11043,
        keywordsLength = 11044,
        cancelHeader = 11045,
        parentUri = 11050
    }

    internal sealed class OptionsSetDeviceStream
    {
        internal static AggregateException keywordsList;
    }
}
