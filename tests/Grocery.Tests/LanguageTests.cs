/*
 * Runs the program in Thai and then back in English, checks the guest home screen, and for two
 * resource sets checks that every neutral key also has a Thai entry.
 */
using System.Collections;
using System.Globalization;
using System.Resources;
using Xunit;

namespace Grocery.Tests
{
    /// <summary>The app in Thai and back in English; the guest's welcome card.</summary>
    public class LanguageTests
    {
        [Fact]
        public void ThaiShowsInTheSideMenuAndHelpAndEnglishComesBack()
        {
            // This is the same first start as App.FirstStart, made with the Thai labels once ไทย
            // is picked.
            string output = App.Run("tap ไทย\ntap ถัดไป\ntap เข้าใจแล้ว\ntap ปิด\ntap Menu\ntap ความช่วยเหลือและการสนับสนุน\ntap Menu\ntap English\n");

            string menu = output.After("tap Menu");
            Assert.Contains("[เข้าสู่ระบบ]", menu);
            Assert.Contains("[ลงทะเบียน]", menu);
            string help = output.After("tap ความช่วยเหลือและการสนับสนุน");
            Assert.Contains("- ติดต่อเรา", help);
            Assert.Contains("- เวอร์ชัน", help);
            string english = output.After("tap English");
            Assert.Contains("- Help & support", english);
            Assert.Contains("[Sign in]", english);
        }

        [Fact]
        public void GuestHomeShowsTheCalnotorWelcomeCard()
        {
            string home = App.Run(App.FirstStart).After("tap Close");

            Assert.Contains("Already a customer?", home);
            Assert.DoesNotContain("\nWelcome\n", home);
        }

        /// <summary>Every key has a Thai text.</summary>
        [Theory]
        [InlineData("Grocery.Resources.GroceryResources")]
        [InlineData("Galtatia.Common.Resources.CommonResources")]
        public void EveryKeyHasAThaiText(string resources)
        {
            var manager = new ResourceManager(resources, typeof(Grocery.Common.LanguageController).Assembly);
            // Passing tryParents false takes only the resources for th itself, with no fallback to
            // the neutral set, so a key missing in Thai stays missing here.
            var thai = manager.GetResourceSet(new CultureInfo("th"), true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key);
            var english = manager.GetResourceSet(CultureInfo.InvariantCulture, true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key);

            // Except leaves the neutral keys that have no Thai entry; Thai keys with no neutral
            // entry don't fail the test.
            Assert.Empty(english.Except(thai));
        }
    }
}
