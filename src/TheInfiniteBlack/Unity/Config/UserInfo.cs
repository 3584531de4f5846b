using System;

namespace TheInfiniteBlack.Unity.Config {
    /// <summary>
    /// A user's entry as the serialization test writes it.
    /// </summary>
    [Serializable]
    public class UserInfo {
    }
}
