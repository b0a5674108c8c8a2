// Posts a form's fields to its action with XMLHttpRequest and shows the DESC of the JSON answer
// in #result; on success goes to the form's data-next address, when it has one.
function submitForm(form) {
    var pairs = [];
    for (var i = 0; i < form.elements.length; i++) {
        var e = form.elements[i];
        if (!e.name || ((e.type == 'checkbox' || e.type == 'radio') && !e.checked)) continue;
        pairs.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
    }
    var xhr = new XMLHttpRequest();
    xhr.open('POST', form.getAttribute('action'));
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.onload = function () {
        var r;
        try { r = JSON.parse(xhr.responseText); } catch (ex) { r = { FLAG: false, DESC: xhr.status + ' ' + xhr.statusText }; }
        document.getElementById('result').textContent = r.DESC;
        if (r.FLAG && form.getAttribute('data-next')) location.href = form.getAttribute('data-next');
    };
    xhr.send(pairs.join('&'));
    return false;
}
