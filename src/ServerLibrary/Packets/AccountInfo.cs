/*
 * Holds one player's account profile: platform and account type, invite source, SMS and push alarm
 * settings with a push token, phone number, device and OS details, and market, country and
 * language. It has no logic; fields are filled either one at a time or all at once by the long
 * constructor.
 */
namespace ServerLibrary.Packets
{
    public class AccountInfo
    {
        public PlatformID       PlatformID;
        public AccountType      AccountType;
        
        public InviteType       InviteType;
        public string           InviteInfo;

        public AlarmInfo        SmsAlarm;
        public AlarmInfo        PushAlarm;

        /// <summary>
        /// Kept apart from OSType, so the push token's OS and the device OS can differ.
        /// </summary>
        public OSID             PushTokenOS;
        public string           PushToken;

        public string           PhoneNum;

        public OSID             OSType;

        public MarketID         MarketID;
        public CountryID        CountryID;
        public LanguageID       LanguageID;
        
        public string           DeviceModel;

        public string           OSVersion;

        public string           AdID;

        /// <summary>
        /// Spelled ContryString; the long constructor fills it from its countryString parameter.
        /// </summary>
        public string           ContryString;

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public AccountInfo()
        {
        }

        /// <summary>
        /// Copies each of its seventeen arguments into the matching field, with no validation;
        /// strings are stored as given, including null or empty ones.
        /// </summary>
        public AccountInfo( PlatformID platformID, AccountType accountType, InviteType inviteType,
                            string inviteInfo, AlarmInfo smsAlarm, AlarmInfo pushAlarm, OSID pushtokenOS,
                            string pushToken, string phoneNum, OSID osType, MarketID marketID, CountryID countryID,
                            LanguageID languageID, string deviceModel, string osVersion, string adID, string countryString)
        {
            this.PlatformID = platformID;
            this.AccountType    = accountType;
            this.InviteType     = inviteType;
            InviteInfo      = inviteInfo;
            SmsAlarm        = smsAlarm;
            PushAlarm       = pushAlarm;
            PushTokenOS     = pushtokenOS;
            PushToken       = pushToken;
            PhoneNum        = phoneNum;
            OSType          = osType;
            MarketID        = marketID;
            CountryID       = countryID;
            LanguageID      = languageID;
            DeviceModel     = deviceModel;
            OSVersion       = osVersion;
            AdID = adID;
            ContryString = countryString;
        }
    }
}
