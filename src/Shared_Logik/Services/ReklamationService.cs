/*
 * Submits a complaint. It first uploads the optional photo to the BDFileBlobReklamationen target,
 * then posts the complaint record to BDReklamationen, and deletes the uploaded photo again if the
 * post fails.
 */
using SQLite;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using RestSharp;

namespace Shared_Logik.Services
{
    class ReklamationService : ServiceBase, IReklamationService
    {
        public ReklamationService(SQLiteConnection connection, string serviceUrl, int timeout, int readWriteTimeout) : base(serviceUrl, timeout, readWriteTimeout)
        {
            InitRepositories(connection);
        }

        public bool SpeichereReklamation(BD_Reklamation reklamation)
        {
            // A file name without photo bytes, or bytes without a file name, is rejected before
            // anything is sent.
            if (string.IsNullOrEmpty(reklamation.Fotoname) && reklamation.Foto != null ||
                !string.IsNullOrEmpty(reklamation.Fotoname) && reklamation.Foto == null)
                return false;

            bool mitFoto = reklamation.Foto != null;
            bool speichernOk = !mitFoto || UploadFile(reklamation.Fotoname, reklamation.Foto, "BDFileBlobReklamationen");
            if (speichernOk)
            {
                // The photo bytes are cleared before serialising, so only the file name travels
                // with the record. mitFoto was captured earlier, so the cleanup below still knows
                // an upload happened.
                reklamation.Foto = null;
                var createRequestReklamation = CreateRequest(@"BDReklamationen", Method.POST);
                createRequestReklamation.Request.AddNewtonsoftJsonBody(reklamation);
                var response = RequestHandler.ExecuteRequest(createRequestReklamation, ProcessError, "SpeichereReklamation");
                if (ProcessRestAPIResponse(response, false, "SpeichereReklamation"))
                {
                    reklamation.Id = RequestHandler.GetResponseContent<int>(response, ProcessError, "SpeichereReklamation");
                    return reklamation.Id > 0;
                }

                if (mitFoto)
                {
                    DeleteFile(reklamation.Fotoname, "BDFileBlobReklamationen");
                }
            }

            return false;
        }
    }
}
