/*
 * Mutable holder for one scene: a list of steps, a list of colour transitions, and m_mcuDivs,
 * which starts at -1.
 */
using System.Collections.Generic;

namespace RgbMotherboard.IT8295
{
    class SceneModeData_8295
    {
        public int m_mcuDivs = -1;
        public List<ScenesData> m_lstSCD = new List<ScenesData>();
        public List<TransitionData_8295> m_lstTRD = new List<TransitionData_8295>();
    }
}
