<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_SpreadAccountMapping" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Spread Account Mapping</title>
  <script type="text/javascript" src="../js/common.js"></script>
  <script type="text/javascript">
    // Callbacks post the page back: the save mode and the edited mapping's ID live in sessionStorage.
    function byId(id) { return document.getElementById(id); }
    function SetValueforclient(segmentName, company) {
      byId('hiddenSegmentName').value = segmentName;
      byId('hiddenCompany').value = company;
      byId('lblSegment').textContent = segmentName;
      SaveOptions('add');
    }
    function SetClientsEdit(customerId, linkedId) {
      byId('txtCustomer_hidden').value = customerId;
      byId('txtLinkedAccount_hidden').value = linkedId;
    }
    function SaveOptions(mode) {
      sessionStorage.setItem('spreadSaveMode', mode);
      byId('btnSaveSpread').value = mode == 'update' ? 'Update' : 'Save';
    }
    function ShowFilter() { grid.PerformCallback('s'); }
    function ShowAll() { grid.PerformCallback('All'); }
    function AddNew() {
      SaveOptions('add');
      byId('txtCustomer_hidden').value = byId('txtLinkedAccount_hidden').value = '';
      cbpSpread.PerformCallback('Add');
    }
    function EditRow(id) { sessionStorage.setItem('spreadEditId', id); cbpSpread.PerformCallback('Edit~' + id); }
    function SaveSpread() {
      cbpSpread.PerformCallback(sessionStorage.getItem('spreadSaveMode') == 'update'
        ? 'SaveUpdate~' + sessionStorage.getItem('spreadEditId') : 'Save');
    }
    function AfterCallback() {
      if (!cbpSpread.cpIsInsert) return;
      alert(cbpSpread.cpIsInsert);
      if (cbpSpread.cpIsInsert.indexOf('Successfully') == 0) { SaveOptions('add'); popup.Hide(); }
    }
  </script>
</head>
<body>
<form id="form1" runat="server">
<h3>Spread Account Mapping <span id="lblSegment"></span></h3>
<asp:HiddenField ID="hiddenSegmentName" runat="server" />
<asp:HiddenField ID="hiddenCompany" runat="server" />
<a href="javascript:AddNew();">Add New</a> | <a href="javascript:ShowFilter();">Show Filter</a> | <a href="javascript:ShowAll();">All Records</a>
<dxe:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="True" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
  <Items>
    <dxe:ListEditItem Text="Export to" Value="0" />
    <dxe:ListEditItem Text="PDF" Value="1" />
    <dxe:ListEditItem Text="XLS" Value="2" />
    <dxe:ListEditItem Text="RTF" Value="3" />
    <dxe:ListEditItem Text="CSV" Value="4" />
  </Items>
</dxe:ASPxComboBox>
<dxwgv:ASPxGridView ID="gridSpreadAccounts" runat="server" ClientInstanceName="grid" KeyFieldName="SpreadAccount_ID" Width="100%"
  DataSourceID="sqlSpreadAccounts" OnCustomCallback="gridSpreadAccounts_CustomCallback"
  OnCustomJSProperties="gridSpreadAccounts_CustomJSProperties" OnHtmlDataCellPrepared="gridSpreadAccounts_HtmlDataCellPrepared">
  <Columns>
    <dxwgv:GridViewDataTextColumn FieldName="Customer" Caption="Customer" VisibleIndex="0" />
    <dxwgv:GridViewDataTextColumn FieldName="LinkedAccount" Caption="Linked Account" VisibleIndex="1" />
    <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" VisibleIndex="2" />
    <dxwgv:GridViewDataTextColumn Caption="Edit" VisibleIndex="3">
      <DataItemTemplate><a href="javascript:EditRow('<%# Eval("SpreadAccount_ID") %>');">Edit</a></DataItemTemplate>
    </dxwgv:GridViewDataTextColumn>
  </Columns>
  <Settings ShowFilterRow="False" />
</dxwgv:ASPxGridView>
<asp:SqlDataSource ID="sqlSpreadAccounts" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
  ProviderName="System.Data.SqlClient"
  SelectCommand="select s.SpreadAccount_ID,
    rtrim(ltrim(isnull(c.cnt_firstName,''))) + ' ' + rtrim(ltrim(isnull(c.cnt_lastName,''))) + ' [' + rtrim(ltrim(isnull(c.cnt_UCC,''))) + ']' as Customer,
    rtrim(ltrim(isnull(l.cnt_firstName,''))) + ' ' + rtrim(ltrim(isnull(l.cnt_lastName,''))) + ' [' + rtrim(ltrim(isnull(l.cnt_UCC,''))) + ']' as LinkedAccount,
    case s.SpreadAccount_Status when 'A' then 'Active' else 'Inactive' end as Status
    from Master_SpreadAccounts s
    left join tbl_master_contact c on c.cnt_internalId = s.SpreadAccount_CustomerID
    left join tbl_master_contact l on l.cnt_internalId = s.SpreadAccount_LinkedAccount
    where s.SpreadAccount_SegmentID = @SegmentId order by s.SpreadAccount_ID">
  <SelectParameters>
    <asp:SessionParameter Name="SegmentId" SessionField="usersegid" Type="Int32" />
  </SelectParameters>
</asp:SqlDataSource>
<dxexp:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="gridSpreadAccounts" />
<dxpc:ASPxPopupControl ID="PopUpAddSpreadAccount" runat="server" ClientInstanceName="popup" HeaderText="Spread Account">
  <dxpc:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
    <dxcp:ASPxCallbackPanel ID="CbpAddSpreadAccounts" runat="server" ClientInstanceName="cbpSpread" OnCallback="CbpAddSpreadAccounts_Callback">
      <table>
        <tr><td>Customer</td>
          <td><asp:TextBox ID="txtCustomer" runat="server" Width="300px" autocomplete="off"
                onkeyup="showAjaxList(this,'SearchCustomer','txtCustomer_hidden')" />
              <asp:HiddenField ID="txtCustomer_hidden" runat="server" /></td></tr>
        <tr><td>Linked Account</td>
          <td><asp:TextBox ID="txtLinkedAccount" runat="server" Width="300px" autocomplete="off"
                onkeyup="showAjaxList(this,'SearchCustomer','txtLinkedAccount_hidden')" />
              <asp:HiddenField ID="txtLinkedAccount_hidden" runat="server" /></td></tr>
        <tr><td>Status</td>
          <td><asp:DropDownList ID="drpStatus" runat="server">
                <asp:ListItem Text="Active" Value="A" /><asp:ListItem Text="Inactive" Value="I" />
              </asp:DropDownList></td></tr>
        <tr><td></td>
          <td><input type="button" id="btnSaveSpread" value="Save" onclick="SaveSpread()" />
              <input type="button" value="Cancel" onclick="popup.Hide()" /></td></tr>
      </table>
    </dxcp:ASPxCallbackPanel>
  </dxpc:PopupControlContentControl>
</dxpc:ASPxPopupControl>
<script type="text/javascript">
  byId('lblSegment').textContent = byId('hiddenSegmentName').value;
  SaveOptions(sessionStorage.getItem('spreadSaveMode') || 'add');
  AfterCallback();
</script>
</form>
</body>
</html>
