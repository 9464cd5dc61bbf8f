/*
 * Signal that carries a DanceStep value to its listeners.
 */
using strange.extensions.signal.impl;

public class PartyStepControlSignal : Signal<DanceStep> {
	
	public PartyStepControlSignal() {
	
	}
}
