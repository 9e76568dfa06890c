/*
 * Data-binding context with no properties or methods of its own.
 */
using Slash.Unity.DataBind.Core.Data;

public class EnergyCellCtx : Context
{
}
