// Replacement for StrangeIoC's [Inject] attribute (global namespace, as Strange declares it).
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
}
