namespace Joystix_Pro.Interfaces
{
    public interface ILogger
    {
        void Log(string message);
    }
}
