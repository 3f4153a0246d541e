/*
 * Event delegate for document events, whose argument type carries no data.
 */
using System;

namespace Peltatro.Toad.TextEditor.Document
{
    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class DocumentEventArgs : EventArgs
    {
    }
}
