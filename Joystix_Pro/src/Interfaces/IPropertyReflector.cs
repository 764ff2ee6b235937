namespace Joystix_Pro.Interfaces
{
    public interface IPropertyReflector
    {
        T Reflect<T>(object reflectFrom, string propertyName) where T : new();
    }
}
