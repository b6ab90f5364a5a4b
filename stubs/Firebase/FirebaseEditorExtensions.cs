// Stand-in for the Firebase SDK's editor extensions (namespace Firebase.Unity.Editor): the database URL is taken and ignored, as nothing connects to it.
namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
        }
    }
}
