namespace CYDAVIK.Core
{
    /// <summary>
    /// Marker for everything that listens to commands: synapse listeners and MonoMVC output
    /// command listeners.
    /// </summary>
    public interface IListener
    {
    }
}
