namespace Joystix_Pro.Interfaces
{
    public interface ILaunchApplications
    {
        void Launch(string gamePath);
    }
}
