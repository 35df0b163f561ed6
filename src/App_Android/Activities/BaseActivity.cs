using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using App_Android.Fragments;
using App_Android.Logiken;
using Shared_Logik.Interfaces;
using Shared_Logik.Services;
using System;

namespace App_Android.Activities
{
    /// <summary>
    /// Base of every screen: the sign-in service of the signed-in user and the dialogs the screens
    /// share. The dialogs may be asked for from any thread; they are shown on the UI thread.
    /// </summary>
    public abstract class BaseActivity : Activity
    {
        protected ISignInService _signInService;

        private ProgressDialog _progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _signInService = ServiceManager.GetSignInService(Konfiguration.GetSQLiteConnection());
        }

        protected void ShowAlert(string message)
        {
            ShowAlert(message, null);
        }

        /// <summary>
        /// then runs after the user has closed the alert with OK.
        /// </summary>
        protected void ShowAlert(string message, Action then)
        {
            RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage(message);
                builder.SetCancelable(false);
                builder.SetPositiveButton(Resource.String.ok, (s, e) => then?.Invoke());
                builder.Show();
            });
        }

        protected void ShowQuestion(string message, Action<bool> answer)
        {
            ShowQuestion(message, Resources.GetString(Resource.String.Dialog_QuestionBestaetigung), Resources.GetString(Resource.String.Dialog_QuestionAblehnung), answer);
        }

        /// <summary>
        /// answer gets true for the yes button and false for the no button.
        /// </summary>
        protected void ShowQuestion(string message, string yes, string no, Action<bool> answer)
        {
            RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetMessage(message);
                builder.SetCancelable(false);
                builder.SetPositiveButton(yes, (s, e) => answer(true));
                builder.SetNegativeButton(no, (s, e) => answer(false));
                builder.Show();
            });
        }

        /// <summary>
        /// One progress dialog at a time: asked again while it is open, it only takes the new texts.
        /// </summary>
        protected void ShowProgressDialog(string title, string message)
        {
            RunOnUiThread(() =>
            {
                if (_progressDialog == null)
                {
                    _progressDialog = ProgressDialog.Show(this, title, message, true);
                }
                else
                {
                    _progressDialog.SetTitle(title);
                    _progressDialog.SetMessage(message);
                }
            });
        }

        protected void CloseProgressDialog()
        {
            RunOnUiThread(() =>
            {
                if (_progressDialog != null)
                {
                    _progressDialog.Dismiss();
                    _progressDialog = null;
                }
            });
        }

        /// <summary>
        /// Shows the time in the text view; a tap opens the time picker on it.
        /// </summary>
        protected void RegisterTimePicker(int textViewId, Func<TimeSpan?> getZeit, Action<TimeSpan?> setZeit)
        {
            TextView zeitTextView = FindViewById<TextView>(textViewId);
            zeitTextView.Text = ActivityHelper.TimespanToString(getZeit());
            zeitTextView.Click += (sender, e) =>
            {
                TimePickerFragment fragment = TimePickerFragment.NewInstance(zeit =>
                {
                    setZeit(zeit.TimeOfDay);
                    zeitTextView.Text = ActivityHelper.TimespanToString(zeit.TimeOfDay);
                }, () => getZeit().HasValue ? DateTime.Today.Add(getZeit().Value) : (DateTime?)null);
                fragment.Show(FragmentManager, TimePickerFragment.TAG);
            };
        }

        protected void HideKeyBoard()
        {
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }
    }
}
