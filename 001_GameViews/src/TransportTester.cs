/*
 * Previews transport images on a child TransportImage, with the same flow as the landmark tester.
 * It loads every TransportImageData from the "Transport Placements" resources folder. Context-menu
 * commands step to the previous or next entry through GetRepeating, or pick one at random, and
 * Update pushes the selection to SetImage each frame. In play mode, OnEnable starts from the entry
 * whose sprite matches the image already displayed.
 */
using UnityEngine;
using GameViews.Cloud;

[ ExecuteInEditMode ]
public class TransportTester : MonoBehaviour
{
    private TransportImage transport;
    private TransportImageData[] transports;

    public TransportImageData transportData;

    TransportImageData savedCastMemberData;

	void CheckData()
    {
        // Re-reads the child component on every call, but loads assets only when the array is null
        // or empty.
        transport = GetComponentInChildren<TransportImage>();

        if (transports.IsNullOrEmpty())
        {
            GetTransports();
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
            transportData = FindTransportFromCurrentImage();
        }
    }

    TransportImageData FindTransportFromCurrentImage()
    {
        if (transport._transportImage.sprite == null) return null;

        // The loop variable hides the field, which is why the comparison uses this.transport.
        foreach (var transport in transports)
        {
            if (transport.sprite == this.transport._transportImage.sprite)
            {
                return transport;
            }
        }

        return null;
    }

    [ContextMenu("Get Previous Transport")]
    public void GetPreviousTransport()
    {
        CheckData();

        // The neighbour is fetched by passing this index plus or minus one to GetRepeating.
        var index = transports.FindIndex(transportData);

        transportData = transports.GetRepeating(index - 1);

        UpdateTransport(transportData);
    }

    [ContextMenu("Get Next Transport")]
    public void GetNextTransport()
    {
        CheckData();

        var index = transports.FindIndex(transportData);

        transportData = transports.GetRepeating(index + 1);

        UpdateTransport(transportData);
    }

    [ContextMenu("Get Random Transport")]
    public void GetRandomTransport()
    {
        CheckData();

        transportData = transports.GetRandomItem();

        UpdateTransport(transportData);
    }

    // Update is called once per frame
    void Update()
    {
        // ExecuteInEditMode makes this run outside play mode as well, so edits to transportData
        // show immediately.
        if (transportData != null)
        {
            UpdateTransport(transportData);
        }
    }

    void UpdateTransport(TransportImageData _transportData)
    {
        transport.SetImage(_transportData);

       
    }

    void GetTransports()
    {
        transports = Resources.LoadAll<TransportImageData>("Transport Placements");
        
    }
   
}
