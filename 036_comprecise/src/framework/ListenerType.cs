/*
 * Selects which kind of listener is used, or none at all.
 */
namespace com.precise.framework
{
    public enum ListenerType
    {
        BA_LISTENER,   //BPCI 
        I3FP_LISTENER, //I3Platform
        NO_LISTENER
    }
}
