/*
 * Holds per-name image placement data for transport and landmark artwork. In `Awake`, each
 * dictionary is filled by `ResourceX.LoadAll` from its own resource folder. Lookups go through
 * read-only views of those dictionaries. `ImagePlacementInfo` is a separate immutable triple of
 * name, scale and offset; `default(ImagePlacementInfo)` has a null name, a scale of 0 and a zero
 * offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameResources
{
  public struct ImagePlacementInfo
	{
		string _name;
		float _scale;
		Vector2 _offset;

		public string name { get { return _name; } }
		public float scale { get { return _scale; } }
		public Vector2 offset { get { return _offset; } }

		public ImagePlacementInfo( string name, float scale, Vector2 offset )
		{
			_name = name;
			_scale	= scale;
			_offset	= offset;
		}

		public override string ToString ()
		{
			return string.Format("Name: {0}, Scale: {1}, Offset: {2}", name, scale, offset);
		}
	}
  

  public class ImagePlacements : MonoBehaviour, IImagePlacements
  {
    //---ENCAPSULATED---------|
    public IDictionary<string, TransportImageData> transportPlacements { get { return _transportPlacements.AsReadOnly(); } }
    /// <summary>
    /// Pairs with `GetTransportPlacement`, which uses the indexer and has no fallback for a missing
    /// name.
    /// </summary>
    public bool HasTransportPlacement( string name ) { return transportPlacements.ContainsKey( name ); }
    public TransportImageData GetTransportPlacement( string name ) { return transportPlacements[name]; }

    /// <summary>
    /// Every access builds the view through `AsReadOnly` from the backing dictionary loaded in
    /// `Awake`.
    /// </summary>
    public IDictionary<string, LandmarkImageData> landmarkPlacements { get { return _landmarkPlacements.AsReadOnly(); } }
    public bool HasLandmarkPlacement( string name ) { return landmarkPlacements.ContainsKey( name ); }
    /// <summary>
    /// Goes through `GetOrDefault`, unlike the transport lookup, which uses the indexer.
    /// </summary>
    public LandmarkImageData GetLandmarkPlacement( string name ) { return landmarkPlacements.GetOrDefault( name ); }

    //---MEMBERS--------------|
    IDictionary<string, TransportImageData> _transportPlacements;
    IDictionary<string, LandmarkImageData> _landmarkPlacements;

    //---METHODS--------------|
    private void Awake()
    {
      // Both dictionaries stay null until `Awake` runs, so every accessor above depends on `Awake`
      // having completed.
      _landmarkPlacements = ResourceX.LoadAll<LandmarkImageData>( "Landmark Placements" );
      _transportPlacements = ResourceX.LoadAll<TransportImageData>( "Transport Placements" );
    }
  }
}
