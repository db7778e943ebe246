<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetDetailPageSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout id="SearchGridLayout1" runat="server">
  <wx:EditBox id="ebClassName" runat="server" Bind="AssetDetailPage.ClassName" />
  <wx:EditBox id="ebEffDate" runat="server" DataType="Date" Bind="AssetDetailPage.EffectiveDate" />
  <wx:Grid id="detailListGrid" runat="server" Bind="Welririx.AssetManagement.AssetDetailPageCollection" Key="DetailPageKey" SortColumn="gridClassName"
    Columns="DetailPageKey,ClassName,ClassDescription,EffectiveDate,ExpireDate" />
</wx:SearchGridLayout>
