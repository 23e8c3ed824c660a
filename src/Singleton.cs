/// <summary>
/// Creates the single T on the first read of Instance and calls OnAwake once at that point. OnStart
/// is never called here.
/// </summary>
public abstract class Singleton <T> where T : Singleton<T>, new ()
{
    private static T s_instance = null;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new T();
                s_instance.OnAwake();
            }
            return s_instance;
        }
    }

    public abstract void OnAwake();

    public abstract void OnStart();
}
