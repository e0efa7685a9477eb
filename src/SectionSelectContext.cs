/*
 * Context for the chapter list. newAchSectionId names a section that was just completed and should
 * be celebrated; -1 means there is none.
 */
using Pelvavik;

public class SectionSelectContext : BaseContext {
    public bool isExtend;
    public int newAchSectionId = -1;
    public SectionSelectContext(int _newAchSectionId = -1, bool _isExtend = false):base(UIType.SectionSelectView) {
        newAchSectionId = _newAchSectionId;
        isExtend = _isExtend;
    }
}
