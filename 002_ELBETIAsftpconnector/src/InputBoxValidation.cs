namespace ELBETIA.sftp.connector
{
    /// <summary>
    /// Takes an error message string and returns a string.
    /// </summary>
    public delegate string InputBoxValidation(string errorMessage);
}
