namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    /// <summary>
    /// One "callee" entry of an incoming call reply; no caller reads its fields yet.
    /// </summary>
    public class Callee
    {
    }
}
