/*
 * Tab item whose header puts a caller-supplied element beside a close button. Clicking the button
 * raises the closing event and, unless a subscriber cancels, removes the tab from its parent's
 * items. Subscribers are kept in a single delegate field that the custom event accessors update
 * without a lock.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex {
    /// <summary>
    /// Overload TabItem to contain close buttons.
    /// </summary>
    public class ResourceOptions: TabItem {
        private EventHandler<CancelEventArgs> closingHandler;

        /// <summary>
        /// Tab item with a close button to easily add code editors.
        /// </summary>
        public ResourceOptions() {}

        /// <summary>
        /// Both accessors build a new combined delegate and publish it with a compare-and-exchange,
        /// retrying whenever another thread changed the field in between, so concurrent subscribe
        /// or unsubscribe calls are not lost.
        /// </summary>
        public event EventHandler<CancelEventArgs> OnClosing {
            add {
                EventHandler<CancelEventArgs> invocationList = closingHandler;
                EventHandler<CancelEventArgs> invocationListActual;

                do {
                    invocationListActual = invocationList;
                    var newInvList = FunctionTokenDeviceStream.ReduceMethod(Delegate.Combine(invocationListActual, value));
                    invocationList = System.Threading.Interlocked.CompareExchange(ref closingHandler, newInvList, invocationListActual);
                } while (invocationList != invocationListActual);
            }
            remove {
                EventHandler<CancelEventArgs> invocationList = closingHandler;
                EventHandler<CancelEventArgs> invocationListActual;
                do {
                    invocationListActual = invocationList;
                    var newInvList = FunctionTokenDeviceStream.ReduceMethod(Delegate.Remove(invocationListActual, value));
                    invocationList = System.Threading.Interlocked.CompareExchange(ref closingHandler, newInvList, invocationListActual);
                } while (invocationList != invocationListActual);
            }
        }

        /// <summary>
        /// Set header of Tab that closes tab at click
        /// </summary>
        /// <param name="keywordsList">Header of tab</param>
        public void ReduceMethod(UIElement keywordsList) {
            // The caller's element goes first and the close button after it; each call replaces
            // the whole header, so calling twice does not stack buttons.
            var header = new DockPanel();

            header.Children.Add(keywordsList);
            var closeButton = new ServerContext();
            closeButton.Click += CloseButton_Click;

            header.Children.Add(closeButton);
            Header = header;
        }

        public void UncheckGroup(string keywordsList) {
            ReduceMethod(new TextBlock {
                Text = keywordsList
            });
        }

        private void CloseButton_Click(object sender, EventArgs e) {
            if (closingHandler != null) {
                // Every subscriber receives the same arguments object, so the value left in Cancel
                // after all of them have run decides whether the tab stays open.
                var cancelArgs = new CancelEventArgs();
                cancelArgs.Cancel = false;
                closingHandler(this, cancelArgs);
                if (cancelArgs.Cancel) {
                    return;
                }
            }

            // Reached when there are no subscribers or none cancelled; the tab removes itself from
            // the Items of whatever the helper returns for its Parent.
            IconInfoDeviceStream.ReduceMethod(Parent).Items.Remove(this);
        }
    }
}
