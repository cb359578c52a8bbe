/*
 * Keeps one Parse "Playthrough" object per playthrough, uploads the ghost's state onto it, and
 * uploads individual incidents that point at it. The object's id is stored in UserData after its
 * first successful save, so later sessions reuse the same server object instead of creating
 * another. Incidents can only be uploaded once that id exists. StartNewPlaythrough forgets both
 * the cached object and the stored id, so the next upload creates a fresh object.
 */
using System.Collections.Generic;
using Parse;
using static Utils;
using System.Threading.Tasks;

namespace GameData.Multiplayer.Parse
{
    /*
     * Describes a save operation for the Parse backend.
     */
    public class SaveUploader
    {
        #region Internal Vars

        /// <summary>
        /// UserData key that holds the objectId of the current playthrough between sessions.
        /// </summary>
        const string kCurrentPlaythroughUserDataLocation = "Multiplayer/Parse/currentplaythroughid";

        /// <summary>
        /// Cached object returned by currentPlaythrough; null until the first read, and again after
        /// StartNewPlaythrough.
        /// </summary>
        ParseObject _currentPlaythroughObj;

        #endregion

        #region Constructors

        public SaveUploader()
        {
        }

        #endregion

        #region Properties

        public string currentPlaythroughObjectId
        {
            get
            {
                // Empty or missing until an upload has succeeded.
                return UserData.ReadString(kCurrentPlaythroughUserDataLocation);
            }
            
            private set
            {
                UserData.WriteString(kCurrentPlaythroughUserDataLocation, value);
            }
        }

        public ParseObject currentPlaythrough
        {
            get
            {
                // ReferenceEquals skips any overloaded equality and tests the cached reference
                // itself.
                if (ReferenceEquals(_currentPlaythroughObj, null))
                {

                    string objId = currentPlaythroughObjectId;
                    if (!string.IsNullOrEmpty(objId))
                    {
                        //We have an existing playthrough object in the server, so we don't need to create a new one, we just need a reference to the existing'
                        Log ("ParseSaveUploader: Finding existing Parse Playthrough Object (ObjectID: " + objId + ") on server.");
                        // A stored id yields a pointer to the existing server object, without
                        // fetching its fields.
                        _currentPlaythroughObj = ParseObject.CreateWithoutData ("Playthrough", objId);
                    }
                    else
                    {
                        Log ("ParseSaveUploader: Creating new Parse Playthrough Object");
                        // A new object has no ObjectId until its first save completes, and until
                        // then UploadIncident declines to send incidents.
                        _currentPlaythroughObj = ParseObject.Create("Playthrough");
                        _currentPlaythroughObj ["user"] = ParseUser.CurrentUser;
                    }
                    _currentPlaythroughObj.ACL = ParseHelpers.defaultACL;
                }
                
                return _currentPlaythroughObj;
            }

        }

        #endregion

        #region Types

        #endregion
        
        #region Public Methods

        public void StartNewPlaythrough()
        {
            // Clearing both the cache and the stored id makes the next currentPlaythrough read
            // create a new object.
            _currentPlaythroughObj = null;
            UserData.RemoveEntry(kCurrentPlaythroughUserDataLocation);
            
            // The login runs on a worker thread and may log the old user out between the caller's
            // logged-in check and this read.
            var user = ParseUser.CurrentUser;
            // The user's "currentPlaythrough" field is removed only from a saved user that has it,
            // and that save is not awaited.
            if (user != null && !string.IsNullOrEmpty(user.ObjectId) && user.ContainsKey("currentPlaythrough"))
            {
                user.Remove("currentPlaythrough");
                user.SaveAsync();
            }
        }

        /// <summary>
        /// Copies every detail onto the playthrough and saves it asynchronously. Only a successful
        /// save records the ObjectId in UserData; after a failed or cancelled save the cached
        /// object is kept and saved again by the next upload.
        /// </summary>
        void UpdateCurrentPlaythroughObjectWithDetails(IDictionary<string, object> details)
        {
            var parseGhostObject = currentPlaythrough;
            foreach (var key in details.Keys)
            {
                parseGhostObject[key] = details[key];
            }
            
            parseGhostObject.SaveAsync().ContinueWith((Task parseResponse) =>
            {
                if(parseResponse.IsFaulted)
                {
                    ParseHelpers.LogParseResponseErrors(parseResponse);
                    Log(LogType.Warning, "ParseSaveUploader: Failed to upload Playthrough");
                }
                else if(parseResponse.IsCanceled)
                {
                    Log("ParseSaveUploader: Playthrough upload cancelled");
                }
                else
                {
                    // Read after the save, so that a newly created object's server-assigned id is
                    // captured.
                    var objId = currentPlaythrough.ObjectId;
                    Log("ParseSaveUploader: Playthrough Uploaded. ObjectID: " + objId);
                    currentPlaythroughObjectId = objId;
                }
            });


        }
        
        public void UploadUpdatedPlaythrough(Ghost ghost)
        {
            Log("ParseSaveUploader: Uploading Parse Playthrough (Async)");
            var parseUser = ParseUser.CurrentUser;
            // These version and debug fields are set on the current user object; this method does
            // not save the user.
            parseUser["version"] = Constants.kParseCurrentSaveVersion;
            
            if (UnityEngine.Debug.isDebugBuild)
            {
                parseUser["debug"] = true;
                parseUser["debugDeviceName"] = UnityEngine.Application.platform.ToString();
            }

            var routeHistory = ghost.routeHistory;
            var coords = ghost.coordinates;
            // These entries become the playthrough's fields; gameSeed is forced to 0 when the
            // debug constant asks for it.
            var dictPara = new Dictionary<string, object>()
            {
                { "routeHistory", routeHistory.parseData },
                { "coordinates", new float [] { coords.x, coords.y } },
                { "clockTime", ghost.time.minutes },
                { "completedTrip", ghost.completedTrip },
                { "crossedDateLine", routeHistory.crossesDateLine },
                { "gameSeed", Constants.kDebugGetParsePlayersWithZeroSeed ? 0 : random.seedIndex },
                { "version", Constants.kParseCurrentSaveVersion }
            };
            
            if (UnityEngine.Debug.isDebugBuild)
            {
                dictPara ["debug"] = true;
            }
            
            // The build's version string is stored with each upload.
            string buildVersionNum = appVersionNumber.versionNumberString;
            dictPara ["buildVersion"] = buildVersionNum;

            // playerName is only sent when it is set.
            if (ghost.playerName != null)
            {
                dictPara ["playerName"] = ghost.playerName;
            }
            
            UpdateCurrentPlaythroughObjectWithDetails(dictPara);
        }
        
        public void UploadIncident(IIncident incident)
        {
            var playthrough = currentPlaythrough;
            // Without an ObjectId the incident could not point at a saved playthrough, so it is
            // only logged and not kept for a later attempt.
            if(!string.IsNullOrEmpty(playthrough?.ObjectId))
            {
                Log("ParseSaveUploader: Uploading Incident (Async): " + incident.text);
                ParseObject incidentParseObj = incident.parseObject;
                incidentParseObj["version"] = Constants.kParseCurrentSaveVersion;
                // Links the incident to the playthrough as a pointer field.
                incidentParseObj["playthrough"] = playthrough;
                
                incidentParseObj.SaveAsync().ContinueWith((Task parseResponse) =>
                {
                    if(parseResponse.IsFaulted)
                    {
                        Log(Utils.LogType.Error, "ParseSaveUploader: Failed to upload incident: " + incident.text);
                        ParseHelpers.LogParseResponseErrors(parseResponse);
                    }
                    else if(parseResponse.IsCanceled)
                    {
                        Log("ParseSaveUploader: Incident upload cancelled for " + incident.text);
                    }
                    else
                    {
                        Log("ParseSaveUploader: Uploaded Incident: " + incident.text + " ObjectID: " + incidentParseObj.ObjectId);
                    }
                });
            }
            else
            {
                Log("ParseSaveUploader: Couldn't upload Incident: " + incident.text + " as playthrough ObjectID not yet available.");
            }
        }


        #endregion

        #region Properties
        #endregion

        #region Statics
        
        static IGameRandom random { get { return Static.random; } }
        static IVersionNumber appVersionNumber { get { return Static.appVersionNumber; } }

        #endregion

        #region Private

        #endregion

        #region Types
        #endregion

        #region Internal Vars
        #endregion
    }
}
