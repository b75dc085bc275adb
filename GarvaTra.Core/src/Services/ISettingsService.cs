/*
 * Settings contract holding a readable and writable auth token string.
 */
namespace GarvaTra.Core.Services
{
    public interface ISettingsService
    {
        string AuthToken { get; set; }
    }
}
