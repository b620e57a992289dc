namespace Common.sftp.connector
{
    /// <summary>
    /// One agency: the local folder it watches and the SFTP server its files are uploaded to.
    /// </summary>
    public class AgencyConfiguration
    {
        public string Code { get; set; } = string.Empty;

        public string? InputFolder { get; set; }
        public bool MoveProcessedFiles { get; set; }
        public string? ProcessedFilesFolder { get; set; }

        public string? SFtpHost { get; set; }
        public int SFtpPort { get; set; } = 22;
        public string? SFtpLogonType { get; set; } = "normal";
        public string? SFtpUsername { get; set; }
        public string? SFtpPassword { get; set; }
        public string? SFtpPrivateKey { get; set; }
        public string? SFtpFolder { get; set; }
    }
}
