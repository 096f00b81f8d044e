namespace EirLibrary.Model
{
    /// <summary>
    /// Trace session properties, saved as XML in .econf files. A new model has nothing ticked,
    /// starts now, with a 1 GB single log file.
    /// </summary>
    public class MainModel
    {
        public enum SessionStartEnum
        {
            Now,
            Boot,
            BootAndNow
        }

        /// <summary>Maximum trace file size, in megabytes.</summary>
        public enum MaxFileSizeEnum
        {
            MFS_100MB = 100,
            MFS_500MB = 500,
            MFS_1GB = 1024,
            MFS_2GB = 2048,
            MFS_4GB = 4096,
            MFS_8GB = 8192,
            MFS_16GB = 16384,
            MFS_32BG = 32768
        }

        public ProductProperties ProductProp { get; set; } = new ProductProperties();
        public SystemProperties SystemProp { get; set; } = new SystemProperties();
        public NetworkProperties NetworkProp { get; set; } = new NetworkProperties();
        public bool RunAsAdmin { get; set; }
        public SessionStartEnum SessionStartType { get; set; } = SessionStartEnum.Now;
        public bool UseCircularLogFile { get; set; }
        public MaxFileSizeEnum MaxFileSize { get; set; } = MaxFileSizeEnum.MFS_1GB;
    }
}
