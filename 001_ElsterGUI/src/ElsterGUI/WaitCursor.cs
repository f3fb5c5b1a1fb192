/*
 * Shows the wait cursor for the lifetime of a using block. The constructor saves the current
 * override cursor before setting Wait, and Dispose restores it, so nested instances unwind in
 * reverse order.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ElsterGUI
{
    public class WaitCursor : IDisposable
    {
        private Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
