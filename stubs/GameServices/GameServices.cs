// Stand-in for the mobile game-services plugin (SA.Common.Pattern, UM_*): no sign-in service here, so it is never connected.
namespace SA.Common.Pattern {
    public abstract class Singleton<T> where T : new() {
        static T _instance;

        public static T instance {
            get {
                if (_instance == null) _instance = new T();
                return _instance;
            }
        }
    }
}

public enum UM_ConnectionState {
    DISCONNECTED,
    CONNECTED
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager> {
    public UM_ConnectionState ConnectionSate {
        get { return UM_ConnectionState.DISCONNECTED; }
    }

    public void UnlockAchievement(string key) {}
}
