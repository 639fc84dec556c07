namespace TorbeRo.Base.HttpUtil
{
    /// <summary>One HTTP header of a stored object; system headers are set by the server.</summary>
    public class HttpFileHeader
    {
        public HttpFileHeader(string name, string value, bool isSystemHeader)
        {
            Name = name;
            Value = value;
            IsSystemHeader = isSystemHeader;
        }

        public string Name { get; private set; }

        public string Value { get; set; }

        public bool IsSystemHeader { get; private set; }

        /// <summary>IsSystemHeader under its other name.</summary>
        public bool System
        {
            get { return IsSystemHeader; }
        }
    }
}
