/*
 * Base for dialog content controls: a subclass calls OnContentCompleted with a nullable result,
 * which raises ContentCompleted to any subscriber, such as a hosting dialog.
 */
namespace QuabeDor.Dialog
{
    using System;
    using System.Windows.Controls;

    public class DialogContentBase : UserControl
    {
        public event EventHandler<ContentCompletedEventArgs> ContentCompleted;

        protected void OnContentCompleted(bool? result)
        {
            EventHandler<ContentCompletedEventArgs> handler = ContentCompleted;
            if (handler != null)
            {
                handler(this, new ContentCompletedEventArgs(result));
            }
        }
    }
}
