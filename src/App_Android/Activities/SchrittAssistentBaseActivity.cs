/*
 * Base class for the steps of a multi-screen assistant that pass one model of type T from step to
 * step. Each step serializes DataModel to JSON in the intent extra named by IntentExtraKey and
 * starts the next step for result under ResultCodeBackStep. When that step returns Ok, the model
 * is read back, so changes made further on reach the earlier steps. The next and menu buttons
 * route through Speichern, which validates, calls the subclass's SpeichereDaten on a background
 * task and, on success, opens the next step or the main menu. Subclasses can add a confirmation
 * through RueckfrageNextActivity and react to the outcome in SpeichernErfolgreich and
 * SpeichernFehlgeschlagen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Newtonsoft.Json;
using Shared_Logik.Interfaces;
using Shared_Logik.Services;
using System;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    public abstract class SchrittAssistentBaseActivity<T> : BaseActivity where T : class
    {
        /// <summary>
        /// The screen the next button opens; set by RegisterNavigationButtons and replaceable
        /// through ChangeMenuButtonTarget.
        /// </summary>
        private Type _naechsteActivity;

        protected abstract int ResultCodeBackStep { get; }
        protected abstract string IntentExtraKey { get; }
        protected T DataModel { get; set; }
        protected abstract Action<Exception> ProcessError { get; }
        /// <summary>
        /// When set, it receives a continuation to run once the user has confirmed; null means go
        /// on without asking.
        /// </summary>
        protected virtual Action<Action> RueckfrageNextActivity { get { return null; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        
        protected abstract T SpeichereDaten(T model);

        /// <summary>
        /// The second flag is false when saving from the menu, which lets subclasses accept a
        /// partial model there.
        /// </summary>
        protected virtual bool ValidiereDaten(bool fehlerausgabe = true, bool vollständigeValidierung = true)
        {
            return true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only Ok replies that carry data, to the request made by StartNextActivity, replace
            // DataModel; a cancelled step leaves the current model in place.
            if (requestCode == ResultCodeBackStep && resultCode == Result.Ok && data != null)
                RestoreObjectsFromIntent(data);
        }

        protected virtual void RestoreObjectsFromIntent(Intent data = null)
        {
            // Without an argument, the model is read from the intent that started this activity;
            // this is how a step receives the model from the step before it.
            if (data == null) data = Intent;

            string serializedObject = data.GetStringExtra(IntentExtraKey);
            DataModel = JsonConvert.DeserializeObject<T>(serializedObject);
        }

        protected virtual void SaveObjectsToIntent(Intent intent)
        {
            string serializedModel = JsonConvert.SerializeObject(DataModel);
            intent.PutExtra(IntentExtraKey, serializedModel);
        }
        
        /// <summary>
        /// The menu button may be missing from the layout, but the next button must exist. With
        /// speichern false, neither button saves.
        /// </summary>
        protected void RegisterNavigationButtons(int weiterButtonId, int menuButtonId, Type naechsteActivity, bool speichern = true, bool speichernMenuButton = true)
        {
            Button verlassenButton = FindViewById<Button>(menuButtonId);
            Button weiterButton = FindViewById<Button>(weiterButtonId);
            _naechsteActivity = naechsteActivity;

            if (verlassenButton != null)
            {
                verlassenButton.Click += (sender, e) =>
                {
                    if (speichern && speichernMenuButton)
                    {
                        // The answer decides whether to save. Yes saves and returns to the main
                        // menu, first going through RueckfrageNextActivity when a subclass sets
                        // it; no leaves without saving.
                        ShowQuestion(Resources.GetString(Resource.String.nichtaktuell_safe_beforeExit), ausführen =>
                        {
                            if (ausführen && RueckfrageNextActivity != null)
                            {
                                RueckfrageNextActivity(() => StartMainActivity(true));
                            } else StartMainActivity(ausführen);
                        });
                    }
                    else
                        StartMainActivity(false);
                };
            }

            // The next button passes rueckfrage true so that the confirmation hook runs once; its
            // continuation calls back with false and goes straight on to saving.
            weiterButton.Click += (sender, e) => StartNextActivity(speichern, true);
        }

        /// <summary>
        /// Changes the step that the next button opens.
        /// </summary>
        protected void ChangeMenuButtonTarget(Type naechsteActivity)
        {
            _naechsteActivity = naechsteActivity;
        }

        private void StartMainActivity(bool speichern)
        {
            if (speichern)
            {
                Speichern(false);
            }
            else
            {
                Intent intent = new Intent(this, typeof(MainActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }
        }

        private void StartNextActivity(bool speichern, bool rueckfrage)
        {
            // There are three paths: ask first, save (on success the save comes back here with
            // speichern false), or navigate.
            if (speichern & rueckfrage && RueckfrageNextActivity != null)
            {
                RueckfrageNextActivity(() => StartNextActivity(true, false));
            }
            else if (speichern)
            {
                Speichern();
            }
            else
            {                
                Intent intent = new Intent(this, _naechsteActivity);
                // The main menu gets no model and no result request; any other step gets the
                // serialized model and is started for result so its changes can flow back.
                if (_naechsteActivity == typeof(MainActivity))
                {
                    intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                    StartActivity(intent);
                }
                else
                {
                    SaveObjectsToIntent(intent);
                    StartActivityForResult(intent, ResultCodeBackStep);
                }
            }
        }

        protected virtual void SpeichernErfolgreich()
        {
        }

        protected virtual void SpeichernFehlgeschlagen()
        {
        }

        protected virtual void Speichern(bool nextActivity = true)
        {
            // For a save from the menu, nextActivity is false, and that turns off full validation.
            bool erfolgreich = ValidiereDaten(true, nextActivity);
            if (erfolgreich)
            {
                ShowProgressDialog("Daten werden gespeichert.", "Bitte warten...");

                Task speichernTask = new Task(() =>
                {
                    T gespeichert = null;
                    try
                    {
                        // SpeichereDaten returns the stored model; null means failure, the same as
                        // an exception. A failure keeps DataModel, so the input can be saved again.
                        gespeichert = SpeichereDaten(DataModel);
                    }
                    catch (Exception e)
                    {
                        ProcessError(e);
                    }

                    RunOnUiThread(() =>
                    {
                        CloseProgressDialog();
                        // A null result covers both a null return and an exception, because
                        // gespeichert starts as null.
                        if (gespeichert == null)
                        {
                            erfolgreich = false;
                            ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_SpeichernFehlgeschlagen));
                            SpeichernFehlgeschlagen();
                        }
                        else
                        {
                            // The stored model replaces DataModel before the hook runs, so the
                            // next step receives what SpeichereDaten returned.
                            DataModel = gespeichert;
                            SpeichernErfolgreich();
                        }
                        if (erfolgreich)
                        {
                            if (nextActivity)
                                StartNextActivity(false, false);
                            else 
                                StartMainActivity(false);
                        }
                    });
                });
                speichernTask.ConfigureAwait(false);
                speichernTask.Start();
            }
        }
    }
}
