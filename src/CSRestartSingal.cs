/// <summary>
/// Parameterless StrangeIoC signal, injected into CSResultPopup as its restart signal.
/// </summary>
public class CSRestartSingal:strange.extensions.signal.impl.Signal
{
}
