namespace OrgStructure
{
    using System.Security.Principal;

    /// <summary>
    /// Turns a Windows identity into the binary SID form that the lookup by SID expects.
    /// </summary>
    public static class SidHelper
    {
        /// <summary>
        /// Возвращает sid в байтах.
        /// </summary>
        /// <param name="identity">Для этого параметра работает только <see cref="WindowsIdentity"/></param>
        public static byte[] GetSid(IIdentity identity)
        {
            // Any identity that is not a WindowsIdentity, or one with no User SID, yields null
            // rather than throwing.
            if ((identity as WindowsIdentity)?.User is null)
            {
                return null;
            }

            var user = (WindowsIdentity)identity;
            // The buffer is sized from BinaryLength so GetBinaryForm fills it exactly from offset
            // zero.
            var sid = new byte[user.User.BinaryLength];
            user.User.GetBinaryForm(sid, 0);
            return sid;
        }

        /// <summary>
        /// Возвращает sid в байтах.
        /// </summary>
        /// <param name="principal">Для этого параметра работает только <see cref="IPrincipal.Identity"/> -> <see cref="WindowsIdentity"/></param>
        public static byte[] GetSid(IPrincipal principal)
        {
            // A null principal flows through as a null identity and so returns null.
            return GetSid(principal?.Identity);
        }
    }
}
