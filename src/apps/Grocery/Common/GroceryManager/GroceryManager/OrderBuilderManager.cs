/*
 * Keeps the order-builder questionnaire answers (affluence, family size, baby and pets) in a
 * shared lazily created instance and turns them into buy list id strings. The setters only store
 * answers, and createBuyListCombinations reads whatever is stored at the time of the call. Until a
 * setter runs, the defaults are affluence A, a small family, no baby and no pets. The answered
 * flag is kept apart and changes only through SetQuestionnaireAnswered.
 */
using System;
using System.Collections.Generic;

namespace Grocery.Common
{
	/// <summary>
	/// This manager class is used to manage the order builder configuration 
	/// </summary>
	public class QuestionnaireManager : IQuestionnaireController
	{
		#region Singleton implementation
		/// <summary>
		/// Marked volatile so that the double-checked read in Instance never sees a reference
		/// before construction has finished.
		/// </summary>
		private static volatile QuestionnaireManager instance;
		private static object syncRoot = new System.Object();
		 
		/// <summary>
		/// The first null check avoids taking the lock on every read. The second check, made under
		/// the lock, ensures only one instance is created when two threads race on first access.
		/// </summary>
		public static QuestionnaireManager Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null)
							instance = new QuestionnaireManager();
					}
				}
				
				return instance;
			}
		}

		#endregion

		#region implementation 

		/// <summary>
		/// Holds the list from the latest createBuyListCombinations call.
		/// </summary>
		private List<string> OrderBuilderBuyListIds;
		private AffluenceOptions affluence;
		private FamilySizeOptions familySize;
		private Baby baby;
		private PetOptions petOptions;
		private bool questionnaireAnswered = false;

		public QuestionnaireManager ()
		{
			affluence = AffluenceOptions.A;
			familySize = FamilySizeOptions.Small;
			baby = Baby.None;
			petOptions = PetOptions.None;
		}

		public void SetAffluenceOption(AffluenceOptions affluence)
		{
			this.affluence = affluence;
		}

		public void SetFamilySizeOption(FamilySizeOptions familysize)
		{
			familySize = familysize;
		}

		public void SetBaby(Baby baby)
		{
			this.baby = baby;
		}

		public void SetPetOptions(PetOptions pet)
		{
			petOptions = pet;
		}

		/// <summary>
		/// Adds at most one id from the affluence and family-size grid, at most one for a baby, and
		/// at most one for pets, so the result has at most three ids. For example, B, Medium,
		/// Baby.Yes and Dog give G00008115, G00008130 and G00008131.
		/// </summary>
		public List<string> createBuyListCombinations()
		{
			OrderBuilderBuyListIds = null;
			// A new list is made on each call, so a list returned earlier is not changed by later
			// calls.
			OrderBuilderBuyListIds = new List<string>();
			switch (affluence) {
			case AffluenceOptions.A:
				switch(familySize) {
				case FamilySizeOptions.Large:
					OrderBuilderBuyListIds.Add ("G00008111");
					break;
				case FamilySizeOptions.Medium:
					OrderBuilderBuyListIds.Add ("G00008112");
					break;
				case FamilySizeOptions.Small:
					OrderBuilderBuyListIds.Add ("G00008113");
					break;
				}
				break;
			case AffluenceOptions.B:
				switch(familySize) {
				case FamilySizeOptions.Large:
					OrderBuilderBuyListIds.Add ("G00008114");
					break;
				case FamilySizeOptions.Medium:
					OrderBuilderBuyListIds.Add ("G00008115");
					break;
				case FamilySizeOptions.Small:
					OrderBuilderBuyListIds.Add ("G00008116");
					break;
				}
				break;
			case AffluenceOptions.C:
				switch(familySize) {
				case FamilySizeOptions.Large:
					OrderBuilderBuyListIds.Add ("G00008118")	;
					break;
				case FamilySizeOptions.Medium:
					OrderBuilderBuyListIds.Add ("G00008119");
					break;
				case FamilySizeOptions.Small:
					OrderBuilderBuyListIds.Add ("G00008120");
					break;
				}
				break;
			case AffluenceOptions.D:
				switch(familySize) {
				case FamilySizeOptions.Large:
					OrderBuilderBuyListIds.Add ("G00008122");
					break;
				case FamilySizeOptions.Medium:
					OrderBuilderBuyListIds.Add ("G00008125");
					break;
				case FamilySizeOptions.Small:
					OrderBuilderBuyListIds.Add ("G00008126");
					break;
				}
				break;
			case AffluenceOptions.E:
				switch(familySize) {
				case FamilySizeOptions.Large:
					OrderBuilderBuyListIds.Add ("G00008127");
					break;
				case FamilySizeOptions.Medium:
					OrderBuilderBuyListIds.Add ("G00008128");
					break;
				case FamilySizeOptions.Small:
					OrderBuilderBuyListIds.Add ("G00008129");
					break;
				}
				break;
			}

			// Only Baby.Yes adds an id; every other value adds nothing.
			switch (baby) {
			case Baby.Yes:
				OrderBuilderBuyListIds.Add ("G00008130");;
				break;
			}

			// Cat, Dog and Others each add their own id; PetOptions.None adds nothing.
			switch (petOptions) {
			case PetOptions.Cat:
				OrderBuilderBuyListIds.Add ("G00008132");
				break;
			case PetOptions.Dog:
				OrderBuilderBuyListIds.Add ("G00008131");
				break;
			case PetOptions.Others:
				OrderBuilderBuyListIds.Add ("G00008134");
				break;
			}

			return OrderBuilderBuyListIds;
		}

		public bool IsQuestionnaireAnswered()
		{
			return questionnaireAnswered;
		}

		public void SetQuestionnaireAnswered(bool answered)
		{
			questionnaireAnswered = answered;
		}

		public Baby GetBaby()
		{
			return baby;
		}

		public PetOptions GetPetOptions()
		{
			return petOptions;
		}
		#endregion
	}
}
