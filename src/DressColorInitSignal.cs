/*
 * Signal carrying the dress item whose colour swatches get re-initialised.
 */
using strange.extensions.signal.impl;

public class DressColorInitSignal : Signal<CCDressItemData>
{
}
