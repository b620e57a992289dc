namespace ELBETIA.sftp.connector.Properties {
    /// <summary>
    /// The button images kept in Resources.resx.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager => resourceMan ??= new global::System.Resources.ResourceManager("ELBETIA.sftp.connector.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Drawing.Bitmap add => (global::System.Drawing.Bitmap)ResourceManager.GetObject("add");
        internal static global::System.Drawing.Bitmap delete => (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete");
        internal static global::System.Drawing.Bitmap edit => (global::System.Drawing.Bitmap)ResourceManager.GetObject("edit");
        internal static global::System.Drawing.Bitmap folder => (global::System.Drawing.Bitmap)ResourceManager.GetObject("folder");
    }
}
