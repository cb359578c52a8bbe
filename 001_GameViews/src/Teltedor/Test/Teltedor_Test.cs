using UnityEngine;
using Testomatic;
using NUnit.Framework;
using Teltedor;

namespace Teltedor.Test
{
	/// <summary>Test Teltedor</summary>
	/// <description>Make sure Teltedor can be loaded into Unity without errors.</description>
	/// <platforms>iOS</platforms>
	public class Teltedor_Test : Testomatic.Test
	{
		#region  Test Constructor and Lifecycle
		
		public Teltedor_Test()
		{	
	
		}
		
		/// <summary>
		/// Passes as soon as a Story component is found on this GameObject, so TestUpdate has
		/// nothing left to check.
		/// </summary>
		protected override void TestStart()
		{
			_story = this.GetComponent<Story>();
			Assert.AreNotEqual(null, _story);
            
			this.Succeed();
		}
		
		protected override void TestUpdate()
		{
		
		}
		#endregion

		#region  Test State
		
		private Story _story;

		
		#endregion

		
	}
}
