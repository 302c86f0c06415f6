using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void FirstStartCreatesThePlayerDownloadsAndReachesTheLobby_SecondStartLogsStraightIn()
        {
            TestGame.Boot();
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Contains("Text=\"1 ", TestGame.Shown("Title_Main/info_Obj/Server_Button/Texts/Server_Text"));

            TestGame.Run("click Title_Main/touchButton_Obj", "click AssetMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameAPI.Instance.GetPlayer_Me());
            Assert.NotNull(TestGame.Shown("GameLobby_Top"));

            // Same saved data: the versions match, nothing to download, straight to the lobby.
            TestGame.Boot(false);
            TestGame.Run("click Title_Main/touchButton_Obj");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            TestGame.NoErrors();
        }
    }
}
