namespace ELBETIA.sftp.connector
{
    /// <summary>
    /// Takes the text typed in the input box and returns the error message to show, empty when the
    /// text is accepted.
    /// </summary>
    public delegate string InputBoxValidation(string value);
}
