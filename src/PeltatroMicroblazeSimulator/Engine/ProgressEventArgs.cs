/*
 * Carries one read-only text message with a progress event. The text is fixed at construction and
 * is stored as passed, including null.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine {
    public class ProgressEventArgs : EventArgs {
			#region PublicProperties
        public string Text {
            get { return text; }
        }
			#endregion

			#region PublicConstructors
        public ProgressEventArgs(string text) {
            this.text = text;
        } 
			#endregion
        #region PrivateFields
        private string text; 
        #endregion
    }
}
