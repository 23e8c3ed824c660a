/*
 * An abstract payload for a controller's Open; every subclass must implement Reset.
 */
namespace ui.framework
{
    public abstract class UIDataBase
    {
        public abstract void Reset();
    }
}
