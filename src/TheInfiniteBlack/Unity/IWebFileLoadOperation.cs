using System.Collections;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// A web file load that a coroutine can yield on; the result fields are read once it is done.
    /// </summary>
    public interface IWebFileLoadOperation : IEnumerator {
        bool wwwLoadSuccess { get; }

        string wwwError { get; }

        string fileText { get; }
    }
}
