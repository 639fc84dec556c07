namespace Client.Tests
{
    /// <summary>moto_server (S3 and Glacier stand-in) on 127.0.0.1 and a free port, for the tests of one class.</summary>
    public sealed class MotoServer : ServerProcess
    {
        public MotoServer()
            : base("moto_server", "-H 127.0.0.1 -p {port}")
        {
        }
    }
}
