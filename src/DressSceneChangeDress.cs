/*
 * Signal carrying the category of a dress that is about to change.
 */
using strange.extensions.signal.impl;

public class DressSceneChangeDress : Signal<DressCategory>
{
}
