<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_FXRateEntry" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>FX Rate Entry</title>
    <script src="../js/common.js"></script>
    <style type="text/css">
        #GridFXRate tr > :nth-child(8), #GridFXRate tr > :nth-child(9) { display: none; }
    </style>
    <script type="text/javascript">
        function $(id) { return document.getElementById(id); }
        function show(id, on) { $(id).style.display = on ? '' : 'none'; }
        function fnDateType(t) { show('trEntryDate', t == '0'); show('trPeriod', t != '0'); }   // 0 Date, 1 Period
        function setDateTypeaftershow(t) { $('CmbDateType').value = t; fnDateType(t); }
        function fndCurrencyType(t) {   // All pairs, or the Selected pair of the type-ahead boxes
            $(t == 'All' ? 'rdbFxRateCurrencyAll' : 'rdbFxRateCurrencySelected').checked = true;
            show('trCurrency', t != 'All');
        }
        function Page_Load() {
            fnDateType($('CmbDateType').value);
            fndCurrencyType($('rdbFxRateCurrencySelected').checked ? 'Selected' : 'All');
            // A Delete link per rate; the pair's IDs are in the two hidden columns before it.
            var rows = document.querySelectorAll('#GridFXRate tr.dxgvDataRow');
            for (var i = 0; i < rows.length; i++) (function (c) {
                var a = document.createElement('a');
                a.href = 'javascript:void(0)'; a.textContent = 'Delete';
                a.onclick = function () { DeleteRate(c[0].textContent, c[7].textContent, c[8].textContent); };
                c[9].innerHTML = ''; c[9].appendChild(a);
            })(rows[i].cells);
            if (grid.cpDelete) alert(grid.cpDelete == 'Y' ? 'Record deleted.' : 'Record could not be deleted.');
        }
        function iso(id) { return $(id).value.split('-').reverse().join('-'); }   // dd-MM-yyyy to yyyy-MM-dd
        function hid(id) { return $(id).value.split('~')[0]; }
        // The search as the callback passes it: type@entry@from@to@currencytype@fromcurrency@tocurrency
        function SearchParams() {
            var d = $('CmbDateType').value == '0', sel = $('rdbFxRateCurrencySelected').checked;
            return [d ? '0' : '1', d ? iso('dtentrydate') : '', d ? '' : iso('PeriodDateFrom'), d ? '' : iso('PeriodDateTo'),
                sel ? 'Selected' : 'All', sel ? hid('txtFromCurrency_hidden') : '0', sel ? hid('txtToCurrency_hidden') : '0'].join('@');
        }
        function DeleteRate(date, fromId, toId) {
            if (confirm('Delete this rate?')) grid.PerformCallback('Delete~' + date + '~' + fromId + '~' + toId + '~' + SearchParams());
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdnDPSessionValue" runat="server" />
        <h3>FX Currency Rate</h3>
        <table>
            <tr>
                <td>Date Type</td>
                <td><dxe:ASPxComboBox ID="CmbDateType" runat="server" onchange="fnDateType(this.value)">
                        <Items>
                            <dxe:ListEditItem Text="Date" Value="0" />
                            <dxe:ListEditItem Text="Period" Value="1" />
                        </Items>
                    </dxe:ASPxComboBox></td>
            </tr>
            <tr id="trEntryDate">
                <td>Entry Date</td>
                <td><dxe:ASPxDateEdit ID="dtentrydate" runat="server" EditFormatString="dd-MM-yyyy" /></td>
            </tr>
            <tr id="trPeriod" style="display: none">
                <td>From / To</td><td>
                    <dxe:ASPxDateEdit ID="PeriodDateFrom" runat="server" EditFormatString="dd-MM-yyyy" />
                    <dxe:ASPxDateEdit ID="PeriodDateTo" runat="server" EditFormatString="dd-MM-yyyy" />
                </td>
            </tr>
            <tr>
                <td>Currency</td><td>
                    <asp:RadioButton ID="rdbFxRateCurrencyAll" runat="server" GroupName="FxRateCurrency" Text="All" Checked="True" onclick="fndCurrencyType('All')" />
                    <asp:RadioButton ID="rdbFxRateCurrencySelected" runat="server" GroupName="FxRateCurrency" Text="Selected" onclick="fndCurrencyType('Selected')" />
                </td>
            </tr>
            <tr id="trCurrency" style="display: none">
                <td>From / To Currency</td><td>
                    <asp:TextBox ID="txtFromCurrency" runat="server" autocomplete="off" />
                    <asp:TextBox ID="txtFromCurrency_hidden" runat="server" style="display: none" />
                    <asp:TextBox ID="txtToCurrency" runat="server" autocomplete="off" />
                    <asp:TextBox ID="txtToCurrency_hidden" runat="server" style="display: none" />
                </td>
            </tr>
            <tr>
                <td></td><td>
                    <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
                    <asp:DropDownList ID="ddlExport" runat="server">
                        <asp:ListItem Text="Export to" Value="" />
                        <asp:ListItem Text="Excel" Value="X" />
                    </asp:DropDownList>
                    <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
                </td>
            </tr>
        </table>
        <a href="javascript:grid.PerformCallback('Show~s')">Show Filter</a> |
        <a href="javascript:grid.PerformCallback('Show~All')">All Records</a>
        <dxwgv:ASPxGridView ID="GridFXRate" runat="server" ClientInstanceName="grid" OnCustomCallback="GridFXRate_CustomCallback">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="RateDate" Caption="Rate Date" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="FromCurrency" Caption="From Currency" VisibleIndex="1" />
                <dxwgv:GridViewDataTextColumn FieldName="ToCurrency" Caption="To Currency" VisibleIndex="2" />
                <dxwgv:GridViewDataTextColumn FieldName="FxRate" Caption="Fx Rate" VisibleIndex="3" />
                <dxwgv:GridViewDataTextColumn FieldName="Type" Caption="Type" VisibleIndex="4" />
                <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" VisibleIndex="5" />
                <dxwgv:GridViewDataTextColumn FieldName="CreateUser" Caption="Create User" VisibleIndex="6" />
                <dxwgv:GridViewDataTextColumn FieldName="FromCurrencyID" Caption="From ID" VisibleIndex="7" />
                <dxwgv:GridViewDataTextColumn FieldName="ToCurrencyID" Caption="To ID" VisibleIndex="8" />
                <dxwgv:GridViewDataTextColumn Caption="Delete" VisibleIndex="9" />
            </Columns>
        </dxwgv:ASPxGridView>
    </form>
</body>
</html>
