using UnityEngine;
using System.Collections;

namespace CyroRex
{
    /// <summary>
    /// Static entry points that run upload coroutines on the last awakened instance.
    /// </summary>
    public class ServerConnect : MonoBehaviour
    {
        private static readonly string URL = "http://upload.example/FileUpload.php";
        private static string settingsData, settingsDataTrailer; //static so it can be shared across assets
        private static ServerConnect instance;

        public static event System.Action<string> DataUploaded;

        void Awake()
        {
            instance = this;
        }

        public static void SaveOnServer(string data, string fileName)
        {
            // Throws if no ServerConnect has woken yet. UploadFile checks for this, but this
            // method does not.
            instance.StartCoroutine(UploadDataToWWW(data, fileName));
        }

        private static IEnumerator UploadDataToWWW(string data, string fileName)
        {
            WWWForm form = new WWWForm();

            Debug.LogWarning(System.DateTime.Now.TimeOfDay.ToString() + fileName);
            // The time-of-day prefix keeps repeated uploads of the same name from sharing one file
            // name.
            form.AddField("fileName", System.DateTime.Now.TimeOfDay.ToString() + fileName);
            form.AddField("data", data);

            WWW download = new WWW(URL, form); //same URL can be used for POST

            yield return download;
            if (download.error != null)
            {
                print("Error submitting XML: " + download.error);
            }
            else
            {
                print("data was successfully posted!" + download.text);
            }
        }

        public static void UploadData(WWWForm _form, string _url)
        {
            instance.StartCoroutine(UploadDataCoroutine(_form, _url));
        }

        private static IEnumerator UploadDataCoroutine(WWWForm _form, string _url)
        {
            WWW request = new WWW(_url, _form); //same URL can be used for POST

            yield return request;
            if (request.error != null)
            {
                Debug.Log("Error submitting XML: " + request.error);

                OnConnectionFailed(request.error);
            }
            else
            {
                Debug.Log("data was successfully posted! " + request.text);
                OnDataUploaded(request.text);
            }

        }

        public static void UploadFile(string filePath, string fileName, string fileExtension, string _mimeType)
        {
            if (instance != null)
                instance.StartCoroutine(SendFile(filePath, fileName, fileExtension, _mimeType));
        }

        private static IEnumerator SendFile(string filePath, string fileName, string fileExtension, string _mimeType)
        {
            // First we need to load the file to be uploaded into a byte array
            filePath = filePath.Replace(@"\", "/");
            WWW localFile = new WWW("file://" + filePath + fileName + fileExtension);
            yield return localFile;
            if (localFile.error != null)
            {
                OnConnectionFailed(localFile.error);
                yield break;
            }

            Debug.LogWarning(filePath + fileName + fileExtension);

            // First we create a Web Form
            var postForm = new WWWForm();
            // Then we add standard fields to the form, just like normal

            postForm.AddField("action", "level upload");

            //        We have to take the raw bytes we loaded from our file and add them to the form
            //        as an 4th parameter, giving it a name, a file name and a mime type, so that
            //        PHP will treat this data as a file
            postForm.AddBinaryData("file", localFile.bytes, System.DateTime.Now.ToString() + "_" + fileName + fileExtension, _mimeType);

            //        Then we upload everything as normal
            WWW upload = new WWW(URL, postForm);

            yield return upload;

            if (upload.error == null)
            {
                Debug.Log(upload.text);
                OnDataUploaded(upload.text);
            }

            else
            {
                Debug.Log("Error during upload: " + upload.error);

                OnConnectionFailed(upload.error);
            }

        }

        public static event System.Action<string> FailedWhenConnectingWithServer;

        private static void OnDataUploaded(string response)
        {
            if (DataUploaded != null)
            {
                DataUploaded(response);
            }
        }
        private static void OnConnectionFailed(string error)
        {
            if (FailedWhenConnectingWithServer != null)
            {
                FailedWhenConnectingWithServer(error);
            }
        }
    }
}
