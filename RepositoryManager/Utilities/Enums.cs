using System;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The bundle buttons that BundlesContentControl enables; SharedEvents.BundleButtons names the
    /// same bits.
    /// </summary>
    [Flags]
    public enum ButtonEnabled
    {
        eAddBundleButton = 1,
        eRemoveBundleButton = 2,
        eCopyBundleButton = 4,
        eEditBundleButton = 8,
        eNewBundleButton = 16,
        eAddComponentButton = 32
    }

    /// <summary>
    /// The component buttons that ComponentsContentControl enables; SharedEvents.ComponentButtons
    /// names the same bits, and ClientComponentsContentControl sends the same numbers.
    /// </summary>
    [Flags]
    public enum eMenuButtonEnableFlags
    {
        CanEditRepo = 2,
        CanAddBundle = 4,
        CanUnAssignComponent = 16,
        CanEditComponent = 32,
        CanAssignComponent = 128
    }

    /// <summary>
    /// The whole-repository entries of the components view's bundle list.
    /// </summary>
    public enum eCurrentSelection
    {
        All,
        UnAssigned
    }

    /// <summary>
    /// The custom script chosen for an ISO export.
    /// </summary>
    public class ExportData
    {
        public string CustomBundleScript { get; set; }
        public bool ReplaceScript { get; set; }
        public bool AppendScript { get; set; }
    }
}
