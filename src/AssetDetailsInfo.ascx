<%@ Control Language="C#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebClassName" runat="server" ReadOnly="true" Bind="AssetDetailPage.ClassName" />
<wx:EditBox id="ebDescription" runat="server" ReadOnly="true" Bind="AssetDetailPage.ClassDescription" />
<wx:EditBox id="ebTitle" runat="server" ReadOnly="true" Bind="AssetDetailPage.Title" />
<wx:EditBox id="ebEffectiveDate" runat="server" ReadOnly="true" DataType="Date" Bind="AssetDetailPage.EffectiveDate" />
<wx:EditBox id="ebExpireDate" runat="server" ReadOnly="true" DataType="Date" Bind="AssetDetailPage.ExpireDate" />
