using System;

namespace Cyrivan.TipsNs
{
    /// <summary>
    /// Hands every tip the game sends (its text, a TipsType, then what that type needs: an icon
    /// path, a value, the thing shown) to the one listener that shows them, the HUD's message UI.
    /// A tip sent while nothing listens is dropped.
    /// </summary>
    public class TipsMgr : Singleton<TipsMgr>
    {
        public event Action<object[]> TipsEvent;

        public void Send(params object[] tip)
        {
            if (TipsEvent != null)
            {
                TipsEvent(tip);
            }
        }
    }
}
