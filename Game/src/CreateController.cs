/*
 * Drives the character creation screen. Start wires up a grid of selectable body renderers, a name
 * input and random/confirm buttons, and subscribes to the LoginModel's CreateSucceed and
 * EnterSucceed notifications. A click on a renderer goes through its eventHandler into
 * OnClickBody, which stores it in mLastItem and un-highlights the previous one. Confirm sends the
 * typed name, together with that renderer's sex and head, to LoginModel.DoCreate. The model
 * reports back through the observers: a created character disables Confirm, and an entered game
 * saves the channel and opens the Load module.
 */
using System;
using UnityEngine;

public class CreateController : Controller
{
    UIButton mBtnConfirm;
    UIButton mBtnRandom;
    UIInput mInput;
    UIGrid mListPanel;

    /// <summary>
    /// Renderers found under the grid in Start; the array is also the pool for the random initial
    /// selection.
    /// </summary>
    UICreateItemRenderer[] mItemRenders;
    /// <summary>
    /// Currently selected renderer. Start fills it with a random entry before any click can happen,
    /// so OnClickConfirm always has a sex and head to read.
    /// </summary>
    UICreateItemRenderer mLastItem;

    LoginModel mLoginModel;

    /// <summary>
    /// Name parts joined by OnClickRandom. The NO1 and NO2 entries end in a space, so the three
    /// pieces come out as separate words. OnClickRandom's bounds of 26 and 17 match the entries
    /// listed for NO1 and NO2.
    /// </summary>
    public static string[] NO1 = new string[] { "A ", "B ", "C ", "D ", "E ", "F ", "G ", "H ", "I ", "J ", "K ", "L ", "M ", "N ", "O ", "P ", "Q ", "R ", "S ", "T ", "U ", "V ", "W ", "X ", "Y ", "Z " };
    public static string[] NO2 = new string[] { "Pride ", "Happy ", "Manic ", "Crazy ", "Evil ", "Sad ", "Noble ", "Lucky ", "Magic ", "Fear ", "Clean ", "Rude ", "Tall ", "Anger ", "Smile ", "Proud ", "Meet " };
    /// <summary>
    /// Third part of the random name. OnClickRandom draws indices below a hard-coded 1036, so this
    /// array has to keep at least that many entries for the lookup to stay in range.
    /// </summary>
    public static string[] NO3 = new string[] { "Aasia", "Aba", "Abbra", "Abby", "Abeni", "Abey", "Abha", "Abia", "Abiba", "Abina", "Abira", "Abra", "Achal", "Achen", "Achit", "Ada", "Adah", "Adara", "Addie", "Adena", "Adie", "Adina", "Adine", "Aditi", "Adiva", "Adona", "Adora", "Aeryn", "Afina", "Afra", "Afton", "Agnes", "Ahava", "Aida", "Aijah", "Aila", "Ailsa", "Aimee", "Ain", "Aina", "Aine", "Aissa", "Aja", "Ajay", "Akela", "Akili", "Akiva", "Akuti", "Alake", "Alala", "Alana", "Alda", "Aldea", "Alena", "Aleta", "Alice", "Alida", "Alike", "Alima", "Alina", "Alisa", "Alita", "Aliz", "Aliza", "Alka", "Alma", "Alona", "Alpa", "Alula", "Alva", "Alysa", "Amaia", "Amana", "Amara", "Amata", "Ambar", "Amber", "Amdis", "Amena", "Ames", "Amina", "Amity", "Amoke", "Amy", "Ana", "Anais", "Anan", "Anani", "Anar", "Anaya", "Aneya", "Anika", "Anisa", "Anita", "Anja", "Anke", "Ann", "Anne", "Antje", "Anu", "Apara", "Aponi", "April", "Ara", "Arana", "Arda", "Ardis", "Aria", "Ariel", "Aroha", "Arti", "Aruna", "Asa", "Asha", "Asia", "Asisa", "Aspen", "Astra", "Atara", "Atifa", "Aundy", "Aure", "Ava", "Avani", "Avasa", "Avena", "Avis", "Aviva", "Ayala", "Ayita", "Ayla", "Ayme", "Ayse", "Ayseg", "Aziza", "Azura", "Baako", "Bacia", "Baji", "Baka", "Bambi", "Banan", "Bara", "Basha", "Bayo", "Beata", "Becky", "Bel", "Bela", "Belle", "Berit", "Berta", "Bess", "Beta", "Beth", "Bian", "Bijal", "Bina", "Binty", "Blinn", "Bliss", "Bluma", "Bly", "Bona", "Bree", "Brie", "Brier", "Brina", "Brit", "Bryn", "Buffy", "Bunny", "Cai", "Cala", "Caley", "Capri", "Cara", "Carew", "Carha", "Cari", "Carla", "Carna", "Caron", "Casta", "Cecia", "Charu", "Chay", "Chaya", "Chipo", "Chloe", "Ciar", "Circe", "Cirea", "Clay", "Clio", "Cora", "Coral", "Daba", "Dacey", "Dacia", "Dacio", "Dae", "Dagna", "Dagny", "Daisy", "Dakin", "Dalia", "Dame", "Dana", "Dara", "Daray", "Darby", "Darcy", "Darra", "Dasha", "Davan", "Dawn", "Daya", "Dayla", "Deena", "Deion", "Deja", "Delia", "Della", "Dembe", "Demi", "Dena", "Dep", "Desta", "Deva", "Devi", "Devon", "Diana", "Diane", "Dilek", "Dilys", "Dinah", "Dione", "Disa", "Dita", "Divya", "Doe", "Donna", "Dora", "Dori", "Doria", "Doris", "Dory", "Drina", "Druti", "Dyani", "Dyna", "Dysis", "Ebba", "Ebere", "Ebony", "Echo", "Eda", "Edana", "Edda", "Edith", "Edlyn", "Edna", "Edria", "Edsel", "Effie", "Efia", "Eilis", "Ekta", "Elena", "Eleni", "Elga", "Elina", "Elisa", "Elise", "Elita", "Eliza", "Ella", "Elle", "Ellen", "Elma", "Else", "Elsie", "Elvan", "Ema", "Ember", "Emily", "Emlyn", "Emma", "Ena", "Enid", "Enola", "Enya", "Enye", "Erika", "Erin", "Esme", "Esta", "Estra", "Etain", "Eva", "Eve", "Eyota", "Faiga", "Faina", "Faith", "Fala", "Fatin", "Fawn", "Fawne", "Faye", "Fayme", "Femi", "Fern", "Fiona", "Fleta", "Fleur", "Flora", "Flos", "Floy", "Fola", "Freda", "Freya", "Fruma", "Gaea", "Gail", "Gala", "Gale", "Gali", "Galya", "Gana", "Garda", "Gargi", "Gauri", "Gaye", "Gemma", "Gerda", "Geva", "Gilda", "Gilen", "Gita", "Githa", "Gizem", "Gleda", "Grace", "Grear", "Guddu", "Gwen", "Gypsy", "Gytha", "Haifa", "Haimi", "Haja", "Haley", "Hali", "Hanan", "Hanne", "Harva", "Hasna", "Hava", "Hazel", "Heba", "Hedda", "Hedia", "Hedva", "Heidi", "Helen", "Helga", "Heli", "Helki", "Hem", "Hema", "Henka", "Hera", "Hetal", "Hetty", "Hilda", "Hina", "Hinda", "Holly", "Honey", "Honna", "Hope", "Hue", "Hye", "Ida", "Ideh", "Idola", "Idona", "Ila", "Ilana", "Ilona", "Ilse", "Iman", "Ina", "India", "Indu", "Ines", "Inga", "Io", "Iona", "Irem", "Irene", "Irina", "Iris", "Irma", "Isis", "Isoke", "Israt", "Istas", "Iti", "Itzel", "Iva", "Ivana", "Ivory", "Ivy", "Jada", "Jade", "Jael", "Jaen", "Jaina", "Jala", "Jamee", "Jamie", "Jana", "Jane", "Janet", "Janna", "Jaya", "Jayne", "Jehan", "Jenay", "Jeno", "Jesal", "Jewel", "Jiera", "Jihan", "Jina", "Jinx", "Joan", "Jobey", "Jody", "Joesa", "Jolan", "Jolie", "Jora", "Joy", "Joyce", "Juana", "Juhi", "Julie", "June", "Jyoti", "Kacey", "Kaia", "Kaie", "Kaili", "Kaimi", "Kajal", "Kajol", "Kajsa", "Kakra", "Kala", "Kalea", "Kali", "Kalia", "Kalie", "Kama", "Kambo", "Kamea", "Kamna", "Kara", "Karen", "Kari", "Karka", "Karli", "Kasa", "Kate", "Kaula", "Kaya", "Kayla", "Kazia", "Keara", "Keely", "Kelda", "Kelly", "Kepa", "Kerri", "Kerzi", "Kesi", "Kesia", "Kezia", "Kiah", "Kiana", "Kiele", "Kiley", "Kiona", "Kira", "Kiran", "Kirby", "Kirti", "Kisa", "Kiska", "Kissa", "Kitu", "Koko", "Komal", "Koren", "Kriti", "Krupa", "Kuhuk", "Kumud", "Kunti", "Kusum", "Kyla", "Kylie", "Kyna", "Kyra", "Lacey", "Lacy", "Lala", "Lan", "Lana", "Lani", "Lara", "Lari", "Laria", "Lark", "Lata", "Laura", "Laxmi", "Layna", "Leah", "Leala", "Leba", "Ledah", "Lee L", "Leila", "Lena", "Lene", "Leola", "Lesh", "Leta", "Letha", "Leyna", "Lia", "Liana", "Liani", "Liese", "Lila", "Lilah", "Lily", "Lina", "Linda", "Linh", "Linne", "Liora", "Lisa", "Litsa", "Liv", "Livia", "Locke", "Lois", "Lola", "Lore", "Lorna", "Lotus", "Love", "Lucia", "Lucy", "Lulu", "Luna", "Lupe", "Lydia", "Lynn", "Lyra", "Lyris", "Mab", "Mabel", "Madge", "Madhu", "Madra", "Maeve", "Magan", "Magda", "Magna", "Maia", "Maida", "Maine", "Maj", "Mala", "Malca", "Mali", "Malka", "Malu", "Malva", "Mamta", "Manda", "Mandy", "Manju", "Mansi", "Mara", "Maren", "Maria", "Marie", "Marna", "Marny", "Marta", "Mary", "Maud", "Maude", "Maura", "May", "Maya", "Meda", "Medea", "Medha", "Meena", "Meera", "Megan", "Megha", "Mei", "Meira", "Mekia", "Mela", "Melba", "Melia", "Mena", "Mercy", "Meris", "Merit", "Merle", "Merry", "Mesha", "Meta", "Mia", "Mily", "Mimi", "Minda", "Minka", "Minna", "Minta", "Mira", "Nada", "Nadia", "Naia", "Naida", "Naina", "Nan", "Nancy", "Nanna", "Naomi", "Napea", "Nara", "Narda", "Naysa", "Neala", "Neci", "Neda", "Neena", "Neeta", "Neha", "Nell", "Neola", "Neoma", "Neria", "Nerin", "Nessa", "Netta", "Neva", "Neysa", "Nhu", "Nia", "Nicia", "Nidra", "Niju", "Nika", "Nimah", "Nimmi", "Nimue", "Nina", "Niobe", "Nira", "Niral", "Nissa", "Nita", "Niti", "Nitu", "Nixie", "Nola", "Nora", "Nova", "Noya", "Nuray", "Nydia", "Nyx", "Oanez", "Oda", "Odea", "Odera", "Olga", "Omega", "Ona", "Onenn", "Onida", "Oona", "Opal", "Oprah", "Ora", "Orane", "Oriel", "Orla", "Orva", "Padma", "Palma", "Pamee", "Pansy", "Panya", "Parul", "Patia", "Patty", "Paula", "Pavi", "Payal", "Pazia", "Pearl", "Peggy", "Pemba", "Penda", "Peni", "Peony", "Pepin", "Petra", "Pia", "Pilar", "Pixie", "Polly", "Pooja", "Poppy", "Prema", "Prima", "Prita", "Priti", "Priya", "Purva", "Purvi", "Pusti", "Qamra", "Queen", "Raeka", "Rahab", "Rain", "Raina", "Rajni", "Rakhi", "Ramla", "Ramya", "Randi", "Rane", "Rani", "Rania", "Rasna", "Rati", "Rayma", "Reena", "Rekha", "Reman", "Remy", "Rena", "Rhea", "Rhoda", "Ria", "Riane", "Rima", "Rina", "Risa", "Rita", "Ritu", "Riva", "Robin", "Rona", "Rosa", "Rose", "Ruby", "Rue", "Rumer", "Runa", "Rupa", "Rupal", "Ruth", "Ryba", "Saba", "Sabra", "Sadb", "Sade", "Sadie", "Safa", "Saffi", "Saida", "Sajni", "Sakti", "Salal", "Sally", "Salwa", "Samma", "Samta", "Samye", "Sapna", "Sarah", "Sarai", "Sarea", "Saree", "Saru", "Saryu", "Sashi", "Saxon", "Scota", "Seema", "Sela", "Selby", "Selma", "Semra", "Senta", "Sesha", "Seve", "Sezen", "Shako", "Shana", "Shani", "Shawn", "Sheba", "Shela", "Shian", "Shira", "Shobi", "Shri", "Sibel", "Sibyl", "Sidra", "Signe", "Siham", "Silei", "Simba", "Sine", "Siran", "Siv", "Skyla", "Smita", "Sneh", "Sobha", "Sona", "Sonal", "Sonia", "Spica", "Sruti", "Storm", "Suchi", "Suma", "Sumey", "Susan", "Swati", "Sweta", "Syna", "Syshe", "Taci", "Tacy", "Taffy", "Taima", "Tainn", "Taipa", "Taja", "Tajsa", "Tala", "Tale", "Talia", "Tam", "Tama", "Tammy", "Tanu", "Tanvi", "Tanya", "Tapi", "Tapti", "Tara", "Taryn", "Tasha", "Tatum", "Tavia", "Tayce", "Tayen", "Tehya", "Tejal", "Teji", "Tekla", "Tema", "Terhi", "Terra", "Tesia", "Tess", "Tessa", "Thais", "Thana", "Thara", "Thea", "Thera", "Thyra", "Tia", "Tiara", "Tilda", "Tina", "Tirza", "Tobit", "Tola", "Tona", "Tonia", "Topaz", "Toral", "Tosia", "Tove", "Tracy", "Tresa", "Treva", "Trina", "Trind", "Troy", "Trudy", "Tryne", "Tully", "Tusti", "Twila", "Udaya", "Udele", "Ula", "Ulima", "Ulla", "Ulva", "Uma", "Umay", "Umnia", "Una", "Unity", "Unn", "Unna", "Urit", "Ursa", "Usha", "Ushma", "Usoa", "Uta", "Vada", "Vala", "Valda", "Vania", "Vanya", "Vara", "Varda", "Veena", "Vega", "Vera", "Verda", "Vesna", "Vesta", "Vevay", "Vidya", "Vita", "Wanda", "Wenda", "Wendy", "Wilda", "Winda", "Wynfl", "Wynn", "Wynne", "Xandy", "Xena", "Xenia", "Xuxa", "Xylia", "Xyza", "Yaffa", "Yamka", "Ydel", "Yedda", "Yeliz", "Yeva", "Ylwa", "Yudit", "Zada", "Zahar", "Zahra", "Zaida", "Zaira", "Zakia", "Zalia", "Zama", "Zan", "Zana", "Zara", "Zaria", "Zarna", "Zasha", "Zayit", "Zaza", "Zea", "Zee", "Zeeba", "Zelda", "Zelia", "Zelma", "Zena", "Zenda", "Zenia", "Zera", "Zetta", "Zeva", "Zia", "Zila", "Zilia", "Zilla", "Zilli", "Zilya", "Zina", "Ziona", "Zisel", "Zita", "Ziva", "Zizi", "Zoe", "Zoila", "Zola", "Zona", "Zonda", "Zora", "Zotia", "Zula", "Zuza" };

    /// <summary>
    /// Order matters here. Observers are registered before anything can call DoCreate, and the
    /// renderers receive their handler before one is selected. The random selection and the
    /// OnClickRandom call at the end leave the screen with a body already chosen and a name already
    /// filled in.
    /// </summary>
    protected override void Start ()
    {
        mLoginModel = ModelManager.GetModel<LoginModel>();
        mLoginModel.AddObserver("CreateSucceed", OnCreateSucceed);
        mLoginModel.AddObserver("EnterSucceed", OnEnterSucceed);

        mListPanel = UnityHelper.Get<UIGrid>(this.transform, "ScrollView");

        // When Config.RealWidth is below 1080, cells shrink to 250 wide and the grid component is
        // switched on. On wider screens the grid keeps the cell width and enabled state it has in
        // the scene.
        if(Config.RealWidth < 1080)
        {
            mListPanel.cellWidth = 250;
            mListPanel.enabled = true;
        }

        // Passing true also collects renderers on inactive objects, so each one gets OnClickBody
        // as its click handler even while it is hidden.
        mItemRenders = mListPanel.GetComponentsInChildren<UICreateItemRenderer>(true);
        for(int i=0;i<mItemRenders.Length;i++)
        {
            mItemRenders[i].eventHandler = OnClickBody;
        }

        mInput = UnityHelper.Get<UIInput>(this.transform, "BottomPanel/Input");
        mBtnRandom = UnityHelper.GetButton(this.transform, "BottomPanel/btnRandom");
        mBtnConfirm = UnityHelper.GetButton(this.transform, "BottomPanel/btnConfirm");

        EventDelegate.Add(mBtnRandom.onClick, OnClickRandom);
        EventDelegate.Add(mBtnConfirm.onClick, OnClickConfirm);

        // The tip and confirm texts are looked up by language key rather than taken from the
        // scene.
        UnityHelper.GetLabel(this.transform, "BottomPanel/lbTips").text = XmlModel.GetLanguage("com_yourname");
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Length - 1; with three renderers it is 0, 1 or 2. Going through OnClickBody gives the
        // default pick the same highlight and depth as a real click.
        OnClickBody(mItemRenders[UnityEngine.Random.Range(0, mItemRenders.Length)]);

        OnClickRandom();
    }

    /// <summary>
    /// The null check covers a destroy before Start has run, when nothing was subscribed. Otherwise
    /// the observers are removed so the model stops calling back into this destroyed controller.
    /// </summary>
    protected override void OnDestroy()
    {
        if(mLoginModel != null)
        {
            mLoginModel.RemoveObserver("CreateSucceed", OnCreateSucceed);
            mLoginModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Receives the clicked renderer as an object. data has to be a UICreateItemRenderer, because
    /// the result of the as-cast is used without a check.
    /// </summary>
    void OnClickBody(object data)
    {
        // The previous selection is dimmed and dropped back to panel depth 2 before the new one is
        // raised to 4, so the selected panel draws above its neighbours. Clicking the item that is
        // already selected turns its highlight off and straight back on.
        if (mLastItem != null)
        {
            mLastItem.blight.SetActive(false);
            mLastItem.select.SetActive(false);
            mLastItem.depth = 2;
        }
        mLastItem = data as UICreateItemRenderer;
        mLastItem.blight.SetActive(true);
        mLastItem.select.SetActive(true);
        mLastItem.depth = 4;
        
    }

    /// <summary>
    /// Builds a three-part name: for example, indices 2, 1 and 15 give "C " + "Happy " + "Ada" = "C
    /// Happy Ada". Because Random.Range excludes its maximum, the bounds 26 and 17 reach every NO1
    /// and NO2 entry.
    /// </summary>
    void OnClickRandom()
    {
        mInput.value = NO1[UnityEngine.Random.Range(0, 26)] + NO2[UnityEngine.Random.Range(0, 17)] + NO3[UnityEngine.Random.Range(0, 1036)];
    }

    /// <summary>
    /// Checks the typed name before sending it. A null or empty name shows the town_input alert and
    /// a single character shows town_guoduan; in either case nothing is sent. A name of two or more
    /// characters, such as "Bo", goes to DoCreate with the selected renderer's sex and head, and
    /// the result arrives later through the CreateSucceed observer.
    /// </summary>
    void OnClickConfirm()
    {
        string name = mInput.value;
        if (name == null || name == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("town_input"), null, 1.5f, 888);
            return;
        }

        if(name.Length < 2)
        {
            LabelAlert.Show(XmlModel.GetLanguage("town_guoduan"), null, 1.5f, 888);
            return;
        }

        mLoginModel.DoCreate(name, mLastItem.sex, mLastItem.head);

    }

    /// <summary>
    /// Disabling Confirm after a successful create keeps the same name from being submitted twice.
    /// </summary>
    void OnCreateSucceed (object data)
    {
		mBtnConfirm.isEnabled = false;
	}
	
	/// <summary>
	/// Runs when the model reports that the game was entered: the channel is saved before the
	/// screen hands over to the Load module.
	/// </summary>
	void OnEnterSucceed (object data)
    {
		mLoginModel.DoSaveChannel();
		ModuleManager.Show("Load", false);
	}

}
