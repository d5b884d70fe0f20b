// The calls of the category and sub-category pages (Admin/CatSubcat): each answer's message is shown, then the page reloads.
// The deletes (call) are posted with the page's anti-forgery token.
var base = '/Admin/CatSubcat/';
function done(r) { return r.json().then(function (j) { alert(j.msg); location.reload(); }); }
function send(form) { fetch(form.action, { method: 'POST', body: new FormData(form) }).then(done); return false; }
function call(url) { fetch(base + url, { method: 'POST', body: new URLSearchParams({ __RequestVerificationToken: document.querySelector('[name=__RequestVerificationToken]').value }) }).then(done); }
function post(url, body) { fetch(base + url, { method: 'POST', body: new URLSearchParams(body) }).then(done); }
function get(url) { return fetch(base + url).then(function (r) { return r.json(); }); }
function fill(o) {
    for (var k in o) document.querySelectorAll('[name="' + k + '"],img#' + k).forEach(function (e) { e[e.tagName == 'IMG' ? 'src' : 'value'] = o[k] == null ? '' : o[k]; });
}
function up(button) {
    var row = button.closest('tr'), prev = row.previousElementSibling;
    if (prev && prev.dataset.id) row.parentNode.insertBefore(row, prev);
}
function saveOrder(action, list, field) {
    var data = new FormData();
    document.querySelectorAll('tr[data-id]').forEach(function (row, i) { data.append(list + '[' + i + '].' + field, row.dataset.id); });
    fetch(base + action, { method: 'POST', body: data }).then(done);
}
