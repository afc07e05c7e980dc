/*
 * Layout subclass that adds no members of its own.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class SubjectPageLayout : Layout
	{
	}
}
