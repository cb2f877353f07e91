/*
 * Extends CLib4TeamEx so that a value stored through SetRest can stand in for GetRest, but only
 * while the base GetRest returns 0 and the caller does not pass bRealRest.
 */
namespace JaldaRel.Licensing.Wrapper
{
    class CLib4TeamExWrp : CLib4TeamEx
    {
        private int? m_pnDbgRest = null;

        public CLib4TeamExWrp(string sExecutingAssemblyLocation, string strProductShortName, string strCompanyShortName) :base(sExecutingAssemblyLocation, strProductShortName, strCompanyShortName)
        {}

        public int GetRest(bool bRealRest=false)
        {
            int lRest = base.GetRest();

            if(lRest == 0 && m_pnDbgRest.HasValue && !bRealRest)
                return m_pnDbgRest.Value;

            return lRest;
        }

        /// <summary>
        /// Keeps the value only if the base GetRest returns 0 now; otherwise it clears any stored
        /// value and returns false. Passing null clears it.
        /// </summary>
        internal bool SetRest(int? pnRest)
        {
            int lRest = base.GetRest();
            if (lRest != 0)
            {
                m_pnDbgRest = null;
                return false;
            }
            
            m_pnDbgRest = pnRest;
            return true;
        }
    }
}
