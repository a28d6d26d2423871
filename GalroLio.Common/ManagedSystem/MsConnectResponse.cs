namespace GalroLio.Common.ManagedSystem
{
    public class MsConnectResponse
    {
        public enum MsAccountType { None, User, Provider }
    }
}
