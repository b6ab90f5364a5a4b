// Stand-in for the Firebase SDK core (namespace Firebase): the app object and its dependency check, which always finds the services available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp _defaultInstance = new FirebaseApp();

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return _defaultInstance; }
        }

        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        /// <summary>
        /// Nothing is missing here, so the fix finishes at once.
        /// </summary>
        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}
