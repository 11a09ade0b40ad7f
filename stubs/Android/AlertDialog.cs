// Stand-in for Android's AlertDialog.Builder: the dialog is written to the console, and the button
// whose text is typed on standard input is pressed (its handler runs on the game loop). A test may
// press a button through Shown.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;

namespace Android.App
{
    public class DialogClickEventArgs : EventArgs { }

    public class AlertDialog : IDialogInterface
    {
        static readonly object gate = new object();
        static Thread reader;

        /// <summary>The dialogs shown and not yet answered, oldest first.</summary>
        public static List<AlertDialog> Shown { get; } = new List<AlertDialog>();

        public string Title, Message;
        public readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        /// <summary>Presses the button with this text; false when the dialog has no such button.</summary>
        public bool Press(string buttonText)
        {
            foreach (var button in Buttons)
            {
                if (string.Equals(button.Key, buttonText.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    lock (gate) Shown.Remove(this);
                    Activity.Current.RunOnUiThread(() => button.Value?.Invoke(this, new DialogClickEventArgs()));
                    return true;
                }
            }
            return false;
        }

        static void ReadAnswers()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                AlertDialog open;
                lock (gate) open = Shown.Count > 0 ? Shown[0] : null;
                if (open != null && !open.Press(line))
                    Console.WriteLine("[dialog] no button \"" + line.Trim() + "\"");
            }
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            /// <summary>
            /// Both cancel settings are ignored, so this dialog is never cancelled and the listener
            /// never runs.
            /// </summary>
            public Builder SetCancelable(bool cancelable) { return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                // Negative buttons join the same list as positive ones in call order, while
                // Android keeps one button per role.
                return SetPositiveButton(text, handler);
            }

            public AlertDialog Show()
            {
                var names = dialog.Buttons.ConvertAll(b => "[" + b.Key + "]");
                Console.WriteLine("[dialog] " + dialog.Title + " | " + dialog.Message + " | type one of: " + string.Join(" ", names));
                lock (gate)
                {
                    Shown.Add(dialog);
                    if (reader == null)
                    {
                        reader = new Thread(ReadAnswers) { IsBackground = true, Name = "dialog answers" };
                        reader.Start();
                    }
                }
                return dialog;
            }
        }
    }
}
