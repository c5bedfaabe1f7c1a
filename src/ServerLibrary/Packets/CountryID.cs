namespace ServerLibrary.Packets
{
    // enum CountryCodeInfo.xml에 있는 세팅값과 매칭됩니다.
    public enum CountryID : sbyte
    {
        /// <summary>
        /// A signed byte lets -1 mark an invalid country, while real IDs start at 1, so 0 is not a
        /// valid country.
        /// </summary>
        INVALID_COUNTRY_ID = -1,

        KOREA = 1,
        USA = 2,
        CHINA = 3,
        JAPAN = 4,
        Kor = KOREA,
    }
}
