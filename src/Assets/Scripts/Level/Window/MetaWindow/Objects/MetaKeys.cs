// The localization keys of the collection book: the artifacts' names and descriptions, the achievements' descriptions.
public enum HobKeys
{
    /// <summary>
    /// The keys are the member names themselves.
    /// </summary>
    HOBAmulet,
    HOBBag,
    HOBChain,
    HOBOrb,
    HOBBook,
    HOBRing,
    HOBStaff,
    HOBSword
}

public enum HobDescKeys
{
    /// <summary>
    /// Each description key is a name key plus "_desc" in the same order, so the pair shares a
    /// value, e.g. HOBRing and HOBRing_desc are both 5.
    /// </summary>
    HOBAmulet_desc,
    HOBBag_desc,
    HOBChain_desc,
    HOBOrb_desc,
    HOBBook_desc,
    HOBRing_desc,
    HOBStaff_desc,
    HOBSword_desc
}

public enum AchievementsDescriptions
{
    UI_achieve1_desc,
    UI_achieve2_desc,
    UI_achieve3_desc,
    UI_achieve4_desc,
    UI_achieve5_desc,
    UI_achieve6_desc,
    UI_achieve7_desc,
    UI_achieve8_desc,
    UI_achieve9_desc,
    UI_achieve10_desc,
    UI_achieve11_desc,
    UI_achieve12_desc,
    UI_achieve13_desc,
    /// <summary>
    /// Numbers 14, 15 and 21 are skipped. Values are positions, so UI_achieve16_desc is 13.
    /// </summary>
    UI_achieve16_desc,
    UI_achieve17_desc,
    UI_achieve18_desc,
    UI_achieve19_desc,
    UI_achieve20_desc,
    UI_achieve22_desc
}
