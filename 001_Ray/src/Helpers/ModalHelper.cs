/*
 * Builds and shows a non-cancelable AlertDialog from properties the caller sets before calling
 * ShowModal. ModalType picks the button labels and whether a button runs the caller's action,
 * while WithPositive and WithNegative decide which buttons exist. The view holders and the weather
 * screen use the Custom type for connection errors.
 */
using System;
using Android.App;
using Android.Content;
using Ray.Models.Enums;

namespace Ray.Helpers
{

    public class ModalHelper
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public bool WithPositive { get; set; }
        public bool WithNegative { get; set; }
        public Action PositiveAction { get; set; }
        public Action NegativeAction { get; set; }
        public Context Context { get; set; }
        public ModalType ModalType { get; set; }

        public void ShowModal()
        {

            // Context must be set first: the builder, the theme and every button label come from
            // it.
            var dialog = new AlertDialog.Builder(Context, Resource.Style.YourDialogTheme);
            dialog.SetTitle(Title);
            dialog.SetMessage(Message);
            // Back presses and outside taps don't close it, so with both flags false the dialog
            // has no way to be dismissed.
            dialog.SetCancelable(false);

            switch (ModalType)
            {
                // Rating labels its positive button with ContinueText, and both buttons call their
                // actions.
                case ModalType.rating:
                    {
                        if (WithPositive)
                        {
                            // Here PositiveAction and NegativeAction are called without null checks,
                            // so enabling a button requires setting its action; a dialog of the
                            // default branch only closes when its action is null.
                            dialog.SetPositiveButton(Context.GetString(Resource.String.ContinueText), (senderAlert, args) =>
                            {
                                PositiveAction();

                            });
                        }

                        if (WithNegative)
                        {
                            dialog.SetNegativeButton(Context.GetString(Resource.String.NoGraciasText), (senderAlert, args) =>
                            {
                                NegativeAction();
                            });
                        }
                    }
                    break;
                // Same as rating except that the positive label is AcceptText.
                case ModalType.exit:
                    {
                        if (WithPositive)
                        {
                            dialog.SetPositiveButton(Context.GetString(Resource.String.AcceptText), (senderAlert, args) =>
                            {
                                PositiveAction();

                            });
                        }

                        if (WithNegative)
                        {
                            dialog.SetNegativeButton(Context.GetString(Resource.String.NoGraciasText), (senderAlert, args) =>
                            {
                                NegativeAction();
                            });
                        }
                    }
                    break;
                // Custom adds only an accept button whose handler is empty; the click merely
                // dismisses, and WithNegative and both actions are ignored.
                case ModalType.Custom:
                    {
                        if (WithPositive)
                        {
                            dialog.SetPositiveButton(Context.GetString(Resource.String.AcceptText), (senderAlert, args) =>
                            {
                                 
                            });
                        }
                    }
                    break;
                // Notification shows only a positive button and ignores WithNegative.
                case ModalType.Notification:
                    {
                        if (WithPositive)
                        {
                            dialog.SetPositiveButton(Context.GetString(Resource.String.AcceptText), (senderAlert, args) =>
                            {
                                PositiveAction();
                            });
                        }
                    }
                    break;
                // Any other type invokes the actions with ?., so they may be left null.
                default:
                    {
                        if (WithPositive)
                        {
                            dialog.SetPositiveButton(Context.GetString(Resource.String.AcceptText), (senderAlert, args) =>
                            {
                                PositiveAction?.Invoke();
                            });
                        }

                        if (WithNegative)
                        {
                            dialog.SetNegativeButton(Context.GetString(Resource.String.NoGraciasText), (senderAlert, args) =>
                            {
                                NegativeAction?.Invoke();
                            });
                        }

                    }
                    break;
            }

            // The buttons exist only after Show, so the lookup below must follow it.
            var alert = dialog.Create();
            alert.Show();

            var positiveButton = alert.GetButton((int)DialogButtonType.Positive);
            var negativeButton = alert.GetButton((int)DialogButtonType.Negative);

            // Turns off all-caps so the labels appear as written in the string resources.
            positiveButton?.SetAllCaps(false);
            negativeButton?.SetAllCaps(false);
        }
    }
}
