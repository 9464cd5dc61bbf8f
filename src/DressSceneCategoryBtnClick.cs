/*
 * Signal carrying the category whose category button was clicked.
 */
using strange.extensions.signal.impl;

public class DressSceneCategoryBtnClick : Signal<DressCategory>
{
}
