// The game's own server configuration; the server runs on this machine.
public class Config
{
    /// <summary>
    /// Version checks need a server on this machine at port 8080.
    /// </summary>
    public const string URL_VERSION_CHECK = "http://127.0.0.1:8080/version";
}
