namespace EnumDefinition
{
    /// <summary>
    /// 마을 메인 메뉴의 버튼 (DialogOpener가 ButtonType이라는 이름으로 가리킨다).
    /// </summary>
    public enum MainButton
    {
    }
}
