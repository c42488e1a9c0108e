/*
 * Gives a protocol client extension an identifier that is kept in one static field shared by all
 * instances.
 */
namespace Alvovio.APM.I4DotNet.Collector.Control
{
    class CommClientExtension : Alvovio.APM.I4DotNet.Collector.Protocol.ClientExtension
    {
        /// <summary>
        /// Each constructor call overwrites this for every instance, so the initial value holds
        /// only until the first one is built.
        /// </summary>
        private static string id = "fp_comm";
        public CommClientExtension(string id) 
        {
            Id = id;
            
        }
        public override string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
    }
}
