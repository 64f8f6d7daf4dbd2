/*
 * Turns integer progress reports into ProgressChangedEventHandler calls, passing each value as the
 * percentage with no user state.
 */
using System.ComponentModel;
using Box.FileSharing;

namespace Box.Backstage.Managers
{
    public class BoxProgress : IBoxProgress<int>
    {
        public event ProgressChangedEventHandler ProgressChangedHandler;
        public void Report(int value)
        {
            // Copied first so an unsubscribe between the check and the call cannot null it.
            var progressChangedEventHandler = ProgressChangedHandler;
            if (progressChangedEventHandler != null)
                progressChangedEventHandler(this, new ProgressChangedEventArgs(value, null));
        }
    }
}
