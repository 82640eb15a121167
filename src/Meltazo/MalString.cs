namespace Meltazo
{
    /// <summary>
    /// Only constants, both lower-case, read without an instance.
    /// </summary>
    public class MalString
    {
        // boolean parameter values as the profile files write them
        public const string StringTrue = "true";
        public const string StringFalse = "false";
    }
}
