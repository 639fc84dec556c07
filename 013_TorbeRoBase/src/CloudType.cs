namespace TorbeRo.Base
{
    /// <summary>
    /// Kind of storage account. The console's storage dialog uses the upper-case names, the other
    /// screens the readable ones; a pair such as S3/AmazonS3/AMAZON_S3 is one value. Unnamed values
    /// (8, 13, 18, 20, 30) are kinds the code only reaches by number.
    /// </summary>
    public enum CloudType
    {
        FileSystem = 0,
        FS = FileSystem,
        FILE_SYSTEM = FileSystem,
        S3 = 1,
        AmazonS3 = S3,
        AMAZON_S3 = S3,
        NetworkShare = 2,
        TordaFen = 3,
        SecurityGateway = 4,
        AZURE = 5,
        BackupDirector = 6,
        TorbeRoBackup = 7,
        HP_Cloud = 9,
        GOOGLE = 10,
        GLACIER = 11,
        SCALITY = 12,
        DUNKEL_CLOUD = 14,
        TISCALI = 15,
        HOST_EUROPE = 16,
        DREAM_OBJECTS = 17,
        SEEWEB = 19,
        CONNECTRIA = 21,
        HAYLIX = 22,
        GREENQLOUD = 23,
        EUCALYPTUS_WALRUS = 24,
        CLOUDIAN = 25,
        CONSTANT = 26,
        CLOUDIT = 27,
        MEZEO = 28,
        OPEN_STACK = 29,
        Rackspace = 31,
        Clodo = 32,
    }
}
