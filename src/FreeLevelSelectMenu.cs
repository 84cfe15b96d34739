/*
 * Free-level setup menu that limits the layout choices on start to those allowed by both chosen
 * stages. When the start button is clicked, it writes the chosen stages, difficulties and layout
 * to TempLevel.xml in the persistent data folder. It then sets the level mode to free and loads
 * the Game scene.
 */
using UnityEngine ;
using System.Xml ;
using UnityEngine.SceneManagement ;

public class FreeLevelSelectMenu : MonoBehaviour {
	public FreeLevelSideSetting 	left ;
	public FreeLevelSideSetting 	right ;
	public FreeLevelLayout 			layout ;
	public GameObject 				loading ;

	void Start () {
		SetLayoutEnable() ;
		loading.SetActive( false ) ;
	}

	void Update () {
	
	}

	public void SetLayoutEnable() {
		layout.SetLayoutEnable( left.curStageName, right.curStageName ) ;
	}

	public void OnClickReturn() {
		SoundCtrl.instance.PlayButtonClick() ;
		gameObject.SetActive( false ) ;
	}

	public void OnClickStart() {
		XmlWriterSettings settings = new XmlWriterSettings();

		// 建立 XML 文件檔的縮排與換行格式
		settings.Indent = true;

		// UTF8Encoding(false) writes no byte order mark.
		settings.Encoding = new System.Text.UTF8Encoding(false) ;
		settings.NewLineChars = System.Environment.NewLine ;

		// XmlWriter.Create replaces any earlier file at this path, so each start leaves only the
		// current settings.
		using ( XmlWriter writer = XmlWriter.Create( Application.persistentDataPath + "/TempLevel.xml", settings ) ) {

			writer.WriteStartDocument(false);
			
			writer.WriteStartElement("Root");
			
			writer.WriteStartElement("FreeLevel");

			writer.WriteAttributeString("left", left.curStageName);
			writer.WriteAttributeString("right", right.curStageName);
			writer.WriteAttributeString("leftDiffcult", left.curDiffcult.ToString());
			writer.WriteAttributeString("rightDiffcult", right.curDiffcult.ToString());
			writer.WriteAttributeString("time", "60");

			// Layout value 0 writes no layout attributes. Values 1 and 3 use Reverse, 2 uses
			// Normal, and 4 and 5 use Disorder. Values 2, 3 and 5 also set both inner disorder
			// flags to true, while 4 sets them to false.
			if( layout.layoutDiffcult == 1 ) {
				writer.WriteAttributeString("layout", "Reverse");
			} else if( layout.layoutDiffcult == 2 ) {
				writer.WriteAttributeString("layout", "Normal");
				writer.WriteAttributeString("leftInnerDisorder", "true");
				writer.WriteAttributeString("rightInnerDisorder", "true");
			} else if( layout.layoutDiffcult == 3 ) {
				writer.WriteAttributeString("layout", "Reverse");
				writer.WriteAttributeString("leftInnerDisorder", "true");
				writer.WriteAttributeString("rightInnerDisorder", "true");
			} else if( layout.layoutDiffcult == 4 ) {
				writer.WriteAttributeString("layout", "Disorder");
				writer.WriteAttributeString("leftInnerDisorder", "false");
				writer.WriteAttributeString("rightInnerDisorder", "false");
			} else if( layout.layoutDiffcult == 5 ) {
				writer.WriteAttributeString("layout", "Disorder");
				writer.WriteAttributeString("leftInnerDisorder", "true");
				writer.WriteAttributeString("rightInnerDisorder", "true");
			}
			
			writer.WriteEndElement();
			
			writer.WriteEndElement();

			writer.WriteEndDocument();

			writer.Flush();
			writer.Close();
		}

		// The mode goes to PlayerPrefs, which keeps it across the scene load.
		PlayerPrefs.SetInt( "LevelMode", (int)LevelMode.Free ) ;

		SoundCtrl.instance.PlayButtonClick() ;

		loading.SetActive(true) ;

		MenuMain.inst = null ;

		SceneManager.LoadScene("Game") ;
	}
}
