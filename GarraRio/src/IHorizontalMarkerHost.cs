/*
 * Disposable owner whose MarkerPair is exposed as its horizontal markers.
 */
using System;

internal interface IHorizontalMarkerHost : IDisposable
{
	MarkerPair HorizontalMarkers { get; }
}
