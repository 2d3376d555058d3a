namespace MailServer
{
    #region Type MailServerAuthType_enum

    /// <summary>
    /// Specifies mail server authentication type.
    /// </summary>
    public enum MailServerAuthType_enum
    {
        /// <summary>
        /// Integrated Windows authentication.
        /// </summary>
        Integrated = 1,

        /// <summary>
        /// Windows authentication.
        /// </summary>
        Windows = 2,

        /// <summary>
        /// LDAP authentication.
        /// </summary>
        Ldap = 3,
    }

    #endregion
}
