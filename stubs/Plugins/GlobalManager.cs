// Stand-in for the studio's ads, billing and analytics SDK (ADFix.GlobalManager): the enter-game
// ping is only logged.
using UnityEngine;

namespace ADFix
{
    public class GlobalManager
    {
        private static GlobalManager m_instance;

        public static GlobalManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new GlobalManager();
                }
                return m_instance;
            }
        }

        public void SendEnterGame()
        {
            Debug.Log("ADFix.GlobalManager.SendEnterGame");
        }
    }
}
