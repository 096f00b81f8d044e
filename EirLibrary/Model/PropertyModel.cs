/*
 * Holds the tickable items of the trace properties tree that MainModel groups and XmlSerializer
 * writes to .econf files. Each group derives from PropertyModel, so it has its own IsEnabled
 * beside its children's flags, and nothing here ties the group's flag to its children. Every child
 * starts as a new, unticked object, so a fresh tree has no nulls.
 */
using System.Collections.Generic;

namespace EirLibrary.Model
{
    /// <summary>
    /// One item of the properties tree: ticked or not.
    /// </summary>
    public class PropertyModel
    {
        public bool IsEnabled { get; set; }
    }

    /// <summary>The product's own traces, taken by SrService.</summary>
    public class ProductProperties : PropertyModel
    {
        /// <summary>
        /// ProductTracesChecked sends these five property names, through nameof, to SrService as
        /// the trace list, so renaming one here changes the name sent.
        /// </summary>
        public PropertyModel TraceNetwork { get; set; } = new PropertyModel();
        public PropertyModel TraceEncryption { get; set; } = new PropertyModel();
        public PropertyModel TraceSystem { get; set; } = new PropertyModel();
        public PropertyModel TraceDevice { get; set; } = new PropertyModel();
        public PropertyModel Logs { get; set; } = new PropertyModel();
    }

    /// <summary>System items.</summary>
    public class SystemProperties : PropertyModel
    {
        public PropertyModel MSinfo32 { get; set; } = new PropertyModel();
        public PropertyModel Psr { get; set; } = new PropertyModel();
        public PropertyModel Devices { get; set; } = new PropertyModel();
        public EventLogsProperties EventLogs { get; set; } = new EventLogsProperties();
    }

    /// <summary>Event logs: all of them, or the chosen ones.</summary>
    public class EventLogsProperties : PropertyModel
    {
        /// <summary>
        /// When true, LogsList is ignored: every event log on the machine is exported, and
        /// administrator rights are asked for.
        /// </summary>
        public bool RetrieveAllEnabled { get; set; }
        public List<string> LogsList { get; set; } = new List<string>();
    }

    /// <summary>Network items.</summary>
    public class NetworkProperties : PropertyModel
    {
        public PropertyModel IpConfig { get; set; } = new PropertyModel();
        public PropertyModel RoutePrint { get; set; } = new PropertyModel();
        public PropertyModel NetshTrace { get; set; } = new PropertyModel();
        /// <summary>
        /// Sets report=yes or report=no on the netsh trace start, so it only matters with
        /// NetshTrace ticked.
        /// </summary>
        public PropertyModel CabFile { get; set; } = new PropertyModel();
    }
}
