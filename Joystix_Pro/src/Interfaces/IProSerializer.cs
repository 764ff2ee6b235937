namespace Joystix_Pro.Interfaces
{
    public interface IProSerializer
    {
        string Serialize(object obj);
        T Deserialize<T>(string jsonValue) where T : class, new();
    }
}
