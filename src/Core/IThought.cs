using System;

namespace Weltara.Core
{
	/// <summary>
	/// A contribution to a topic, such as its description or a comment.
	/// </summary>
	public interface IThought
	{
		string ThoughtContent { get; }
	}
}
