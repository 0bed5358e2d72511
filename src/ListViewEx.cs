using System;
using System.Windows.Forms;

namespace QuasaRix
{
    // Control inheritance hierarchy: 
    // System.Object
    // System.MarshalByRefObject
    // System.ComponentModel.Component
    // System.Windows.Forms.Control
    // System.Windows.Forms.ListView
    public class ListViewEx : ListView
    {
        /// <summary>
        /// ListView subclass whose only change is double buffering.
        /// </summary>
        public ListViewEx()
        {
            // Painting goes through an off-screen buffer, which reduces flicker when rows are
            // redrawn often.
            this.DoubleBuffered = true;
        }
    }
}
