/*
 * Defines PetOptions and a questionnaire contract that takes affluence, family-size, baby and pet
 * answers, reads and sets an answered flag, and returns buy-list combinations as strings.
 */
using System.Collections.Generic;

namespace Grocery.Common
{
	public enum PetOptions
	{
		Dog,
		Cat,
		Others,
		None
	}

	public interface IQuestionnaireController
	{
		List<string> createBuyListCombinations();

		void SetAffluenceOption(AffluenceOptions affluence);

		void SetFamilySizeOption(FamilySizeOptions familysize);

		void SetBaby(Baby baby);

		void SetPetOptions(PetOptions pet);

		bool IsQuestionnaireAnswered();

		void SetQuestionnaireAnswered(bool answered);
	}
}
