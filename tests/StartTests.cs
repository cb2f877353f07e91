using System;
using Xunit;

namespace DuplicateRemover.Tests
{
    public class StartTests
    {
        [Fact]
        public void InitOpensLogLanguageLicenceAndSessions()
        {
            TestEnv.Init();
            Assert.NotNull(Globals.Log);
            Assert.NotNull(Globals.Lang);
            Assert.NotEqual(0, Globals.Lib.GetRest());
            var s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            Assert.Equal(Redemption.rdoItemType.olContactItem, Globals.GetDefaultItemType(TestEnv.Folder(s, "Contacts")));
        }
    }
}
