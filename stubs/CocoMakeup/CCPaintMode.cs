// Replacement for the Coco makeup paint kit: whether painted layers are shown over the target's
// original texture or on their own.
public enum CCPaintMode
{
	MixOrigin,
	NonMixOrigin
}
