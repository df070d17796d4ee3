/*
 * Declares Newtonsoft.Json enums and the line-info interface; every enum value is explicit, so
 * values stored or compared as integers stay stable.
 */
namespace Newtonsoft.Json {
    public enum ConstructorHandling {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1,
    }
    public enum Formatting {
        None = 0,
        Indented = 1,
    }
    /// <summary>
    /// HasLineInfo tells whether LineNumber and LinePosition hold meaningful values.
    /// </summary>
    public interface IJsonLineInfo {
        bool HasLineInfo();
        int LineNumber {
            get;
        }
        int LinePosition {
            get;
        }
    }
    public enum JsonToken {
        None = 0,
        StartObject = 1,
        StartArray = 2,
        StartConstructor = 3,
        PropertyName = 4,
        Comment = 5,
        Raw = 6,
        Integer = 7,
        Float = 8,
        String = 9,
        Boolean = 10,
        Null = 11,
        Undefined = 12,
        EndObject = 13,
        EndArray = 14,
        EndConstructor = 15,
        Date = 16,
        Bytes = 17,
    }
    public enum MemberSerialization {
        OptOut = 0,
        OptIn = 1,
    }
    public enum MissingMemberHandling {
        Ignore = 0,
        Error = 1,
    }
    /// <summary>
    /// A flags enum: IgnoreAndPopulate is 3, the bitwise OR of Ignore (1) and Populate (2), and
    /// Include is 0, meaning neither flag is set.
    /// </summary>
    [System.FlagsAttribute]
    public enum DefaultValueHandling {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3,
    }
}
