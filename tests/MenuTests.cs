using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game {
	const string name = "Canvas/Menu_Panel/CurrentName_Panel/CurrentName_Text";

	[Fact]
	public void PlayerName () {
		Load ();
		Run ("call Canvas/Menu_Panel MenuPanelScript.Init");
		Assert.Equal ("Player", C<Text> (name).text);
		Run ("call Canvas/Menu_Panel MenuPanelScript.ShowModifyNamePanel", "type Canvas/Menu_Panel/ModifyName_Panel/InputField Aki",
			"call Canvas/Menu_Panel MenuPanelScript.ValidName");
		Assert.Equal ("Aki", C<Text> (name).text);
		Run ("type Canvas/Menu_Panel/ModifyName_Panel/InputField", "call Canvas/Menu_Panel MenuPanelScript.ValidName");
		Assert.Equal ("Aki", PlayerPrefs.GetString ("PlayerName"));
		Assert.True (Shown ("Canvas/Menu_Panel/CurrentName_Panel"));
	}
}
