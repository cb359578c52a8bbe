/*
 * Previews landmark images on a child CityLandmarkImage in the editor and in play mode. It loads
 * every LandmarkImageData from the "Landmark Placements" resources folder. Context-menu commands
 * step to the previous or next entry through GetRepeating, or pick one at random. Update reapplies
 * the chosen data every frame, and in play mode OnEnable first selects the entry whose sprite
 * matches the one already shown.
 */
using UnityEngine;
using GameViews.Globe.Impl;

[ ExecuteInEditMode ]
public class LandmarkTester : MonoBehaviour
{
    private CityLandmarkImage landmark;
    private LandmarkImageData[] landmarks;

    public LandmarkImageData landmarkData;

    LandmarkImageData savedCastMemberData;

	void CheckData()
    {
        // The child reference is refreshed on every call, but assets load only when the array is
        // null or empty.
        landmark = GetComponentInChildren<CityLandmarkImage>();

        if (landmarks.IsNullOrEmpty())
        {
            GetLandmarks();
        }
    }

	// Use this for initialization
	void Start () 
    {
        
	}

    void OnEnable()
    {
        CheckData();

        if (Application.isPlaying)
        {
            landmarkData = FindLandmarkFromCurrentImage();
        }
    }

    LandmarkImageData FindLandmarkFromCurrentImage()
    {
        if (landmark.imagePlacementInfo.sprite == null) return null;

        // The loop variable shadows the field, so the field is reached as this.landmark.
        foreach (var landmark in landmarks)
        {
            if (landmark.sprite == this.landmark.imagePlacementInfo.sprite)
            {
                return landmark;
            }
        }

        return null;
    }

    [ContextMenu("Get Previous Landmark")]
    public void GetPreviousLandmark()
    {
        CheckData();

        // The index is passed to GetRepeating as one less or one more.
        var index = landmarks.FindIndex(landmarkData);

        landmarkData = landmarks.GetRepeating(index - 1);

        UpdateLandmark(landmarkData);
    }

    [ContextMenu("Get Next Landmark")]
    public void GetNextLandmark()
    {
        CheckData();

        var index = landmarks.FindIndex(landmarkData);

        landmarkData = landmarks.GetRepeating(index + 1);

        UpdateLandmark(landmarkData);
    }

    [ContextMenu("Get Random Landmark")]
    public void GetRandomLandmark()
    {
        CheckData();
 
        landmarkData = landmarks.GetRandomItem();

        UpdateLandmark(landmarkData);
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplying every frame, in edit mode too, keeps the preview showing the selected entry.
        if (landmarkData != null)
        {
            UpdateLandmark(landmarkData);
        }
    }

    void UpdateLandmark(LandmarkImageData _landmarkData)
    {
        landmark.imagePlacementInfo = _landmarkData;

       
    }

    void GetLandmarks()
    {
        landmarks = Resources.LoadAll<LandmarkImageData>("Landmark Placements");
        
    }
   
}
