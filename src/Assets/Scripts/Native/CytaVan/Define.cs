// The CytaVan secure-variable definitions.
namespace CytaVan
{
    // byte size of the protected value types; MAX sizes every storage buffer
    public enum CMD_SIZE
    {
        CMD_SIZE_BOOL = 1,
        CMD_SIZE_SHORT = 2,
        CMD_SIZE_INT = 4,
        CMD_SIZE_LONG = 8,
        /// <summary>
        /// MAX must stay at least the largest size above, because it sizes every buffer.
        /// </summary>
        CMD_SIZE_MAX = 8,
    }

    // one storage slot (a struct: CSecureVarBase fills the array in place)
    public struct DATA_STRG
    {
        public byte[] acStorage;
        public byte[] acGarbage;
        public bool bActive;
    }
}
