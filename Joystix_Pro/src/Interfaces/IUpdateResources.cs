using System.Threading.Tasks;
using Joystix_Pro_Communication;

namespace Joystix_Pro.Interfaces
{
    public interface IUpdateResources
    {
        Task Update(string path, IWebService webService);
    }
}
