/*
 * Marks code with the deal types it applies to. With no types listed it applies to every type.
 * Otherwise the show flag picks between "only these types" and "every type except these".
 */
using System;
using System.Linq;

namespace Assets.Script.Engine
{
    public class ApplyingDealTypeAttribute : Attribute
    {
        private readonly DealDefineScript.DealType[] m_dealTypes;
        private readonly bool m_isShow;

        public ApplyingDealTypeAttribute(params DealDefineScript.DealType[] dealTypes)
        {
            m_dealTypes = new DealDefineScript.DealType[dealTypes.Length];
            Array.Copy(dealTypes, m_dealTypes, dealTypes.Length);
            m_isShow = true;
        }

        public ApplyingDealTypeAttribute(bool isShow, params DealDefineScript.DealType[] dealTypes)
        {
            m_dealTypes = new DealDefineScript.DealType[dealTypes.Length];
            Array.Copy(dealTypes, m_dealTypes, dealTypes.Length);
            m_isShow = isShow;
        }

        public bool IsAppling(DealDefineScript.DealType askedDealType)
        {
            if (m_dealTypes == null || m_dealTypes.Length == 0)
                return true;

            var isShown = m_dealTypes.Any(dealType => dealType == askedDealType);

            // Example: with types {A, B}, asking for A gives true when the show flag is set and
            // false when it is cleared. Asking for C gives the opposite.
            return m_isShow ? isShown : !isShown;
        }
    }
}
