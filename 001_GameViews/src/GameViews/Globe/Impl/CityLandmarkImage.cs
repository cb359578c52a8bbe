using UnityEngine;
using GameMap = GameResources.MapData;

using GameViews.Globe;

/// <summary>
/// CityLandmarkImage.cs
/// 
/// A component class to work in tandem with CityLandmarkIcon on a second game object to draw an image to represent a city.
/// Ensures that the image is always like a sprite facing the camera (whereas a normal sprite would always face the front of the globe
/// regardless of the camera position).  Also allows an image to be sized and offset as if it were a screen element.
/// </summary>
namespace GameViews.Globe.Impl {
    /// <summary>
    /// Draws the landmark for one city on a child hierarchy found by name: "WithAspectOffset", then
    /// "WithPivotOffset", then "WithCustomOffset", which carries the SpriteRenderer.
    /// </summary>
    public class CityLandmarkImage : MonoBehaviour {
        private GameObject _cityImageHierarchyRoot;
        private GameObject _cityImageWithOffsetObj;
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Set by the cityName and imagePlacementInfo setters and cleared only in
        /// UpdateLandmarkSprite, so changes are applied lazily, at most once per frame.
        /// </summary>
        private bool _landmarkIsDirty;
        private string _cityName;
        private LandmarkImageData _imagePlacementInfo;

        private Animator _animator;                     // Reference to the animator component.
        
        /// <summary>
        /// Shared by all instances; the animator must expose a bool parameter named "Show".
        /// </summary>
        private static int showBoolAnimatorId = Animator.StringToHash("Show");              // Hash for invoking animator, slightly faster than using a string.

        //
        // MonoBehaviour interface
        //

        public Vector3 cityNormal = Vector3.up;

        public bool showImage {
            get { return _animator.GetBool(showBoolAnimatorId); }
            set { _animator.SetBool(showBoolAnimatorId, value); }
        }

        public string cityName {
            get {
                return _cityName;
            }
            set {
                // Only a real change of name marks the landmark dirty, so setting the same name
                // each frame costs nothing.
                if (_cityName != value)
                {
                    _cityName = value;
                    _landmarkIsDirty = true;
                }
            }
        }

        public LandmarkImageData imagePlacementInfo {
            get {
                return _imagePlacementInfo;
            }
            set {
                // No equality check here: assigning the same asset again still forces a rebuild.
                _imagePlacementInfo = value;
                _landmarkIsDirty = true;
            }
        }

        private void UpdateLandmarkSprite()
        {
            if (_landmarkIsDirty)
            {
                // Cleared before the rebuild, so a rebuild that throws is not retried every frame.
                _landmarkIsDirty = false;
                UpdateLandmarkFromInfo(imagePlacementInfo);
                // Reading .material outside play mode would create a material instance in the
                // editor, so the shader normal is set only while playing.
                if (Application.isPlaying)
                    spriteRenderer.material.SetVector("_CityNormal", transform.TransformDirection(Vector3.up));
            }
        }

        public void UpdateLandmarkFromInfo(LandmarkImageData imagePlacementInfo)
        {
            if (imagePlacementInfo != null )
            {
                // The indexer throws if cityName has no entry in the map data; a fake city keeps
                // its current sprite but still gets the offset and scale.
                GameMap.ICityInfo cityInfo = mapData.cities[cityName];
                if (!cityInfo.isFakeCity)
                    spriteRenderer.sprite = imagePlacementInfo.sprite;

                Vector3 localOffsetPosition = imagePlacementInfo.offset;

                // pixel offsets are relative to a reference texture size
                localOffsetPosition.x *= 0.061363637f;
                // Offsets arrive in pixels; these factors convert them to local units, for example
                // an offset of (100, 50) becomes about (6.14, 3.22).
                localOffsetPosition.y *= 0.064435646f;

                cityImageWithOffsetObj.transform.localPosition = localOffsetPosition;
                cityImageWithOffsetObj.transform.localScale = new Vector3(imagePlacementInfo.scale, imagePlacementInfo.scale, imagePlacementInfo.scale);
            }
            else
            {
                // With no placement data the image is hidden by zero scale as well as by a null
                // sprite.
                spriteRenderer.sprite = null;

                cityImageWithOffsetObj.transform.localPosition = Vector3.zero;
                cityImageWithOffsetObj.transform.localScale = Vector3.zero;
            }
        }

        private static GameResources.IAssetData assetData { get { return GameResources.Static.assetData; } }

        private void Awake ()
        {
            _animator = GetComponent<Animator>();
        }

        private void Start ()
        {
            // Initialise the city's graphic.
            imagePlacementInfo = assetData.ImagePlacementForCity(cityName);
        }

        private void Update ()
        {
            // While tests run, the sprite is still rebuilt even when the landmark is not drawn.
            if (internalDrawLandmark || Utils.Testomatic.isRunningTests)
                UpdateLandmarkSprite();

            // SetActive is called only on a change, so the hierarchy is not toggled every frame.
            if (internalDrawLandmark != cityImageHierarchyRoot.activeSelf)
                cityImageHierarchyRoot.SetActive(internalDrawLandmark);
        }

        private GameObject cityImageHierarchyRoot {
            get {
                if (_cityImageHierarchyRoot == null)
                {
                    _cityImageHierarchyRoot = gameObject.FindChildWithName("WithAspectOffset");
                }
                return _cityImageHierarchyRoot;
            }
        }
        
        private GameObject cityImageWithOffsetObj {
            get {
                if (_cityImageWithOffsetObj == null)
                {
                    _cityImageWithOffsetObj = cityImageHierarchyRoot
                        .FindChildWithName("WithPivotOffset")
                        .FindChildWithName("WithCustomOffset");
                }
                return _cityImageWithOffsetObj;
            }
        }
        
        private SpriteRenderer spriteRenderer {
            get {
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = cityImageWithOffsetObj
                        .GetComponent<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
        }
        public bool internalDrawLandmark = false;

        private static GameResources.MapData.IMapData mapData { get { return GameResources.Static.mapData; } }
    }
}
