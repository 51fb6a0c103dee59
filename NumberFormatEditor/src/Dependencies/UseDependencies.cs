/*
 * Constructs and discards an ActionCommand and a BloomEffect, so code from both assemblies runs.
 */
using System;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Expression.Media.Effects;

namespace NumberFormatEditor.Dependencies
{
	public sealed class UseDependencies
	{
		static Action keepAlive;
		public UseDependencies()
		{

			new ActionCommand(() => { });
			new BloomEffect();
		}
	}
}
