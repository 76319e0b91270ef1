using System;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Shown through IScreen.ShowDialog, which receives both the dialog and a LogicalGamerIndex.
    /// </summary>
    public interface IDialogView : IView
    {
        event EventHandler<EventArgs> Closed;

        /// <summary>
        /// OpenedBy and ParentScreen are both settable, so whoever shows the dialog can fill them
        /// in.
        /// </summary>
        void Close();
        
        /// <summary>
        /// Contains the LogicalGameIndex of the gamer which opened the dialog view.
        /// </summary>
        LogicalGamerIndex OpenedBy { get; set; }

        /// <summary>
        /// Contains a reference to the screen that contains this dialog view.
        /// </summary>
        IScreen ParentScreen { get; set; }
    }
}
