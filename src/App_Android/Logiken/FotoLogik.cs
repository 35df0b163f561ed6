/*
 * Takes a camera photo or picks a gallery image, scales and recompresses it, stores it in a shared
 * pictures folder and reports its file name. RegisterFotoButton wires the two buttons to start
 * activities with request codes 2000 and 1000. The hosting activity must forward its results to
 * OnActivityResult. Datei holds the target file from the start of an activity until its result is
 * handled, and each new start replaces it. After a result, CompressBitMap writes the scaled JPEG
 * to Datei and SetImage displays it and passes the name on.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using Uri = Android.Net.Uri;

namespace App_Android.Logiken
{
    class FotoLogik
    {
        private readonly Context _context;
        private readonly string _fotoname;
        private readonly Action<Exception> _processException;
        /// <summary>
        /// These are defaults only; the constructor always replaces them from the settings
        /// dictionary.
        /// </summary>
        private int _maxWidth = 1024;
        private int _maxHeight = 768;
        private int _compressQuality = 80;
        /// <summary>
        /// Request codes that let OnActivityResult tell a gallery pick (1000) from a camera capture
        /// (2000).
        /// </summary>
        private readonly int _pickImageId = 1000;
        private readonly int _pickFotoId = 2000;

        public Java.IO.File Datei { get; private set; }
        public Java.IO.File Ordner { get; private set; }
        public Bitmap Bild { get; private set; }

        public FotoLogik(Context context, string fotoname, Dictionary<string, int> einstellungen, Action<Exception> processException)
        {
            _context = context;
            _fotoname = fotoname;
            // The dictionary must contain "foto_maxWidth", "foto_maxHeight" and "foto_quality", or
            // a KeyNotFoundException is thrown. The quality is passed to Bitmap.Compress, which
            // takes 0 to 100.
            _maxWidth = einstellungen["foto_maxWidth"];
            _maxHeight = einstellungen["foto_maxHeight"];
            _compressQuality = einstellungen["foto_quality"];
            _processException = processException;
        }

        public void RegisterFotoButton(Button buttonFoto, Button buttonGalerie, Action<Intent, int> startActivityForResult)
        {
            var builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            // The camera app is looked up once, at registration; if none exists, the button is
            // disabled and gets no handler.
            if (IsThereAnAppToTakePictures())
            {
                buttonFoto.Click += (sender, e) =>
                {
                    // The folder is created and Ordner set on each click, before CreatePhotofile
                    // uses it.
                    SetDirectoryForPictures();
                    TakeAPicture(startActivityForResult);
                };
            }
            else
            {
                buttonFoto.Enabled = false;
            }

            buttonGalerie.Click += (sender, e) =>
            {
                var imageIntent = new Intent();
                imageIntent.SetType("image/*");
                imageIntent.SetAction(Intent.ActionGetContent);
                // The target file for a gallery pick is chosen only when its result is handled.
                startActivityForResult(Intent.CreateChooser(imageIntent, "Foto auswählen"), _pickImageId);
            };
        }

        public static Java.IO.File CreateDirectoryForPictures()
        {
            // The folder named by Konfiguration.FOTO_ORDNERNAME inside the public Pictures
            // directory; Mkdirs also creates missing parents.
            var dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), Konfiguration.FOTO_ORDNERNAME);
            if (!dir.Exists())
                dir.Mkdirs();

            return dir;
        }

        private void SetDirectoryForPictures()
        {
            Ordner = CreateDirectoryForPictures();
        }

        private bool IsThereAnAppToTakePictures()
        {
            try
            {
                var intent = new Intent(MediaStore.ActionImageCapture);
                // MatchDefaultOnly counts only activities that accept the default category, which
                // are the ones an implicit intent can start.
                IList<ResolveInfo> availableActivities = _context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                return availableActivities != null && availableActivities.Count > 0;
            }
            catch (Exception ex)
            {
                _processException(ex);
                return false;
            }
        }

        private void TakeAPicture(Action<Intent, int> startActivityForResult)
        {
            try
            {
                var imageIntent = new Intent(MediaStore.ActionImageCapture);
                CreatePhotofile();
                // The camera writes the full image to this file instead of returning a thumbnail
                // in the result intent.
                imageIntent.PutExtra(MediaStore.ExtraOutput, Uri.FromFile(Datei));
                startActivityForResult(imageIntent, _pickFotoId);
            }
            catch (Exception ex)
            {
                _processException(ex);
            }
        }

        private void CreatePhotofile()
        {
            // A new GUID for each photo keeps names unique, giving names like X_<guid>.jpg for the
            // name prefix X.
            Datei = new Java.IO.File(Ordner, string.Format(@"{0}_{1}.jpg", _fotoname, Guid.NewGuid()));
        }

        public void OnActivityResult(ImageView imageView, Action<Intent> sendBroadcast, Action<string> addFoto, int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Results with any other request code are ignored.
            if (requestCode != _pickFotoId && requestCode != _pickImageId)
                return;

            if (requestCode == _pickImageId)
            {
                OnActivityResultGallerie(imageView, sendBroadcast, addFoto, requestCode, resultCode, data);
            }
            else
            {
                if (resultCode == Result.Ok)
                {
                    try
                    {
                        // Without both delegates, a successful capture stays on disk unscaled and
                        // unreported.
                        if (sendBroadcast != null && addFoto != null)
                        {
                            // The media scan broadcast lets the system index the new file, so it
                            // shows up in gallery apps.
                            var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                            var contentUri = Uri.FromFile(Datei);
                            mediaScanIntent.SetData(contentUri);
                            sendBroadcast(mediaScanIntent);
                            CompressBitMap();
                            SetImage(imageView, addFoto);
                        }
                    }
                    catch (Exception ex)
                    {
                        _processException(ex);
                    }
                }
                else
                {
                    try
                    {
                        // For a cancelled capture, this removes the target file if the camera
                        // created it.
                        Datei.Delete();
                    }
                    catch (Exception ex)
                    {
                        _processException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Without a filepath the camera file is recompressed in place. With a filepath the gallery
        /// source is read and written to Datei, and the source itself is not changed. Errors go to
        /// the caller, which reports them and skips SetImage, so no name is added for a photo that
        /// was not written.
        /// </summary>
        private void CompressBitMap(string filepath = null)
        {
            Bitmap bitmap;

            if (string.IsNullOrEmpty(filepath))
            {
                bitmap = BitmapHelpers.LoadAndScaleBitmap(Datei.Path, _maxWidth, _maxHeight, false);
            }
            else
            {
                bitmap = BitmapHelpers.LoadAndScaleBitmap(filepath, _maxWidth, _maxHeight, false);
            }

            // FileMode.Create truncates Datei, so a camera shot is replaced by its scaled JPEG at
            // the configured quality.
            using (FileStream stream = new FileStream(Datei.Path, FileMode.Create, FileAccess.Write))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, _compressQuality, stream);
                stream.Flush();
                stream.Close();
            }
        }

        public void OnActivityResult(Action<Intent> sendBroadcast, Action<string> addFoto, int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Passing no ImageView makes SetImage only report the file name.
            OnActivityResult(null, sendBroadcast, addFoto, requestCode, resultCode, data);
        }

        public void OnActivityResultGallerie(ImageView imageView, Action<Intent> sendBroadcast, Action<string> addFoto, int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // A cancelled pick or a missing intent does nothing, and no file is created.
            if (requestCode == _pickImageId && resultCode == Result.Ok && data != null)
            {
                try
                {
                    SetDirectoryForPictures();

                    CreatePhotofile();
                    // The chosen image is resolved to a file path, scaled, and saved as a new JPEG
                    // in the app's folder; the source file is left as it is.
                    CompressBitMap(GetPathToImage(data.Data));
                    SetImage(imageView, addFoto);
                }
                catch (Exception ex)
                {
                    _processException(ex);
                }
            }
        }

        /// <summary>
        /// Resolves a content Uri to a file path in two steps. First it reads the Data column of
        /// the Uri itself. If that is empty, it splits the first column of the Uri's row at ':' and
        /// looks up the second part by Id in the external images table; an id of image:42 queries
        /// Id = 42. An id without ':' throws, and the caller reports the exception.
        /// </summary>
        private string GetPathToImage(Uri uri)
        {
            string path = null;
            ICursor cursor = null;
            string[] projection = new string[] { MediaStore.Images.Media.InterfaceConsts.Data };

            using (cursor = _context.ContentResolver.Query(uri, projection, null, null, null))
            {
                if (cursor != null)
                {
                    int columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    cursor.MoveToFirst();
                    path = cursor.GetString(columnIndex);
                }
            }

            if (!string.IsNullOrEmpty(path))
                return path;


            cursor = _context.ContentResolver.Query(uri, null, null, null, null);
            cursor.MoveToFirst();
            string document_id = cursor.GetString(0);
            document_id = document_id.Split(':')[1];
            cursor.Close();

            cursor = _context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null, MediaStore.Images.Media.InterfaceConsts.Id + " = ? ", new[] { document_id }, null);
            cursor.MoveToFirst();
            path = cursor.GetString(cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data));
            cursor.Close();

            return path;
        }

        /// <summary>
        /// Without an ImageView, only the name is reported and Datei is kept. Otherwise the scaled
        /// bitmap is shown, the name is reported only if decoding succeeded, and Datei is cleared,
        /// so a later result needs a new capture or pick.
        /// </summary>
        private void SetImage(ImageView imageView, Action<string> addFoto)
        {
            if (imageView == null)
            {
                addFoto(Datei.Name);
            }
            else
            {
                int height = _context.Resources.DisplayMetrics.HeightPixels;
                // The view's current height serves as the width limit and the screen height as the
                // height limit; a limit of 0 skips that axis when scaling.
                int width = imageView.Height;

                Bild = BitmapHelpers.LoadAndScaleBitmap(Datei.Path, width, height, false);

                if (Bild != null)
                {
                    imageView.SetImageBitmap(Bild);
                    addFoto(Datei.Name);
                    // The field is cleared once the view holds the bitmap, and GC.Collect below
                    // asks the runtime to reclaim memory from the large decode.
                    Bild = null;
                }

                Datei = null;

                GC.Collect();
            }
        }
    }
}
