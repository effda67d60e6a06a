<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_OfflineClient_General" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>NSDL Offline Client</title>
    <script type="text/javascript" src="../../js/common.js"></script>
    <script type="text/javascript">
        function byId(id) { return document.getElementById(id); }
        // A clearing member account (category 02) names its corresponding CM BP ID.
        function setBPID(v) { byId('trBPID').style.display = parseInt(v, 10) == 2 ? '' : 'none'; }
        // The local and foreign address fields apply only with an address preference (Yes).
        function AddrPref(v) { byId('trAddrPresent').style.display = v == 'N' ? 'none' : ''; }
        function setBranchRef() { if (byId('SendBranchAsRef1').checked) byId('SenderReference1').value = byId('BranchID').value; }
        function setGroupRef() { if (byId('SendGroupAsRef2').checked) byId('SenderReference2').value = byId('GroupID').value; }
    </script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblName" runat="server" Text="NSDL Offline Client" />
    <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
        <TabPages>
            <dxtc:TabPage Name="General" Text="General" />
            <dxtc:TabPage Name="FirstHolder" Text="First Holder" />
            <dxtc:TabPage Name="SecondHolder" Text="Second Holder" />
            <dxtc:TabPage Name="ThirdHolder" Text="Third Holder" />
            <dxtc:TabPage Name="Nominee" Text="Nominee" />
            <dxtc:TabPage Name="BankRelated" Text="Bank" />
            <dxtc:TabPage Name="Address" Text="Address" />
            <dxtc:TabPage Name="AuthorizedSignatories" Text="Authorized Signatories" />
            <dxtc:TabPage Name="POADetail" Text="POA Detail" />
            <dxtc:TabPage Name="Signature" Text="Signature" />
        </TabPages>
    </dxtc:ASPxPageControl>
    <asp:Panel ID="Panel1" runat="server">
    <table>
<tr><td><dxe:ASPxLabel ID="ASPxLabel3c" runat="server" Text="Group Type" /></td>
  <td><dxe:ASPxComboBox ID="GroupType" runat="server" /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel3" runat="server" Text="Group" /></td>
  <td><asp:TextBox ID="GroupID" runat="server" autocomplete="off" /><asp:HiddenField ID="HiddenGroupID" runat="server" /></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel2b" runat="server" Text="Branch" /></td>
  <td><asp:TextBox ID="BranchID" runat="server" autocomplete="off" /><asp:HiddenField ID="HiddenBranchID" runat="server" /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel2" runat="server" Text="Send Branch As Reference 1" /></td>
  <td><asp:CheckBox ID="SendBranchAsRef1" runat="server" /></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel4" runat="server" Text="Send Group As Reference 2" /></td>
  <td><asp:CheckBox ID="SendGroupAsRef2" runat="server" /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel11j" runat="server" Text="Sender Reference 1" /></td>
  <td><asp:TextBox ID="SenderReference1" runat="server" /></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel22j" runat="server" Text="Sender Reference 2" /></td>
  <td><asp:TextBox ID="SenderReference2" runat="server" /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel12" runat="server" Text="Account Category" /></td>
  <td><asp:DropDownList ID="AccountCategory" runat="server">
    <asp:ListItem Text="--Select--" Value="" /><asp:ListItem Text="House" Value="01" />
    <asp:ListItem Text="Clearing Member" Value="02" /><asp:ListItem Text="Beneficiary" Value="03" />
            </asp:DropDownList></td></tr>
        <tr id="trBPID" style="display:none"><td><dxe:ASPxLabel ID="ASPxLabel21" runat="server" Text="Corresponding CM BP ID" /></td>
  <td colspan="3"><asp:TextBox ID="CorrespondingBPID" runat="server" MaxLength="8" /></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel13" runat="server" Text="Beneficiary Type / Sub Type" /></td>
  <td><asp:DropDownList ID="BeneficiaryTypeSubtype" runat="server" />
    <asp:RequiredFieldValidator ID="rfvBeneficiaryTypeSubtype" runat="server" ControlToValidate="BeneficiaryTypeSubtype"
      InitialValue="0" Display="Dynamic" ErrorMessage="Select the beneficiary type." /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel18" runat="server" Text="Short Name" /></td>
  <td><asp:TextBox ID="ShortName" runat="server" MaxLength="50" /></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel16" runat="server" Text="Occupation" /></td>
  <td><asp:DropDownList ID="Occupation" runat="server" /></td>
  <td><dxe:ASPxLabel ID="ASPxLabel23a" runat="server" Text="Address Preference" /></td>
  <td><asp:DropDownList ID="AddressPreference" runat="server">
    <asp:ListItem Text="Yes" Value="Y" /><asp:ListItem Text="No" Value="N" /></asp:DropDownList></td></tr>
<tr id="trAddrPresent"><td><dxe:ASPxLabel ID="ASPxLabel22" runat="server" Text="Local Address Present" /></td>
  <td><asp:DropDownList ID="LocalAddPresent" runat="server">
    <asp:ListItem Text="Yes" Value="Y" /><asp:ListItem Text="No" Value="N" /></asp:DropDownList></td>
  <td><dxe:ASPxLabel ID="ASPxLabel231" runat="server" Text="Foreign Address Present" /></td>
  <td><asp:DropDownList ID="FornCorrsAddPresent" runat="server">
    <asp:ListItem Text="No" Value="N" /><asp:ListItem Text="Yes" Value="Y" /></asp:DropDownList></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel22o" runat="server" Text="Commodity Flag" /></td>
  <td><asp:DropDownList ID="CommodityFlag" runat="server">
    <asp:ListItem Text="No" Value="N" /><asp:ListItem Text="Yes" Value="Y" /></asp:DropDownList></td>
  <td><dxe:ASPxLabel ID="ASPxLabel11o" runat="server" Text="Authorisation Flag" /></td>
  <td><asp:DropDownList ID="AuthFlag" runat="server">
    <asp:ListItem Text="No" Value="N" /><asp:ListItem Text="Yes" Value="Y" /></asp:DropDownList></td></tr>
<tr><td><dxe:ASPxLabel ID="ASPxLabel22g" runat="server" Text="Standing Instruction" /></td>
  <td colspan="3"><asp:DropDownList ID="StandingInstruction" runat="server">
    <asp:ListItem Text="Yes" Value="Y" /><asp:ListItem Text="No" Value="N" /></asp:DropDownList></td></tr>
    </table>
    </asp:Panel>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <dxe:ASPxButton ID="btnSaveDB" runat="server" Text="Save and Exit" Enabled="false" OnClick="btnSaveDB_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <script type="text/javascript">setBPID(byId('AccountCategory').value); AddrPref(byId('AddressPreference').value);</script>
</form>
</body>
</html>
