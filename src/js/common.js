// Client functions shared by the pages: signing off, sizing the frame that holds a page, and the
// type-ahead lists that fill the hidden ID fields (AjaxList.ashx).
var siteRoot = (function () {
    var s = document.getElementsByTagName('script');
    return s[s.length - 1].src.replace(/js\/common\.js.*$/, '');
})();

function SignOff() {
    window.location.href = siteRoot + 'Login.aspx?ReturnUrl=' + encodeURIComponent(location.pathname + location.search);
}

// The pages sit in a frame of the larger program: fit that frame to the page. Opened on its own, nothing.
function height() {
    if (window.frameElement) window.frameElement.style.height = document.body.scrollHeight + 'px';
}

// Shows the entries of the list that match the letters typed in box; picking one puts its
// name in the box and its ID in the hidden field. Keys that leave the text as it was (Tab, arrows)
// keep the ID; an answer for a text no longer in the box is dropped.
function showAjaxList(box, list, hiddenId) {
    var hidden = document.getElementById(hiddenId);
    var text = box.value;
    if (text == (box.lastText != null ? box.lastText : box.defaultValue)) return;
    box.lastText = text;
    var menu = document.getElementById(box.id + '_list');
    if (!menu) {
        menu = document.createElement('div');
        menu.id = box.id + '_list';
        menu.style.cssText = 'position:absolute;background:#fff;border:1px solid #999;z-index:99';
        box.parentNode.insertBefore(menu, box.nextSibling);
    }
    if (hidden) hidden.value = '';
    var xhr = new XMLHttpRequest();
    xhr.open('GET', siteRoot + 'AjaxList.ashx?list=' + list + '&q=' + encodeURIComponent(text));
    xhr.onload = function () {
        if (box.value != text) return;
        menu.innerHTML = '';
        if (xhr.status != 200) return;
        JSON.parse(xhr.responseText).forEach(function (entry) {
            var item = document.createElement('div');
            item.textContent = entry.text;
            item.style.cursor = 'pointer';
            item.onclick = function () {
                box.value = box.lastText = entry.text;
                if (hidden) hidden.value = entry.id;
                menu.innerHTML = '';
            };
            menu.appendChild(item);
        });
    };
    xhr.send();
}

function CallAjax(box, method, e, list) { showAjaxList(box, list || method, box.id + '_hidden'); }
function CallAjaxForTrader(box, list, e) { showAjaxList(box, list, box.id + '_hidden'); }
function CallAjaxGroupID(box, list, e) { showAjaxList(box, list, 'HiddenGroupID'); }
function CallAjaxBranchID(box, list, e) { showAjaxList(box, list, 'HiddenBranchID'); }
