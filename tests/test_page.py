"""The page's jobs, run through the served site by a signed-in administrator."""
import os, re, shutil, signal, sqlite3, subprocess, tempfile, unittest
from urllib.parse import urlencode
from urllib.request import Request, urlopen

URL = 'http://127.0.0.1:8080/ProjectApplicationList.aspx'


def setUpModule():
    # Serves a copy of the site, with a fresh database and the user admin:pw.
    global tmp, site, db
    tmp = tempfile.mkdtemp()
    shutil.copytree(os.path.dirname(__file__) + '/..', tmp, dirs_exist_ok=True, ignore=shutil.ignore_patterns('.git', '*.db'))
    with open(tmp + '/nginx/users', 'w') as users:
        users.write('admin:' + subprocess.check_output(['openssl', 'passwd', '-apr1', 'pw'], text=True))
    site = subprocess.Popen(['bash', tmp + '/start.sh'], start_new_session=True)
    subprocess.run(['curl', '-so/dev/null', '--retry-connrefused', '--retry', '60', '--retry-delay', '1', '-uadmin:pw', URL])
    db = sqlite3.connect(tmp + '/src/App_Data/site.db', isolation_level=None)
    db.execute("INSERT INTO Administrators VALUES (1, 'admin'), (2, 'other')")


def tearDownModule():
    os.killpg(site.pid, signal.SIGTERM)
    site.wait()
    shutil.rmtree(tmp)


def fetch(data=None):
    return urlopen(Request(URL, data and urlencode(data).encode(), {'Authorization': 'Basic YWRtaW46cHc='})).read().decode()


def post(page, target, argument='', **values):
    # As the browser posts back when target is clicked or changed.
    data = dict(re.findall(r'name="(__\w+)" id="\w+" value="([^"]*)"', page))
    data.update(values, __EVENTTARGET=target, __EVENTARGUMENT=argument)
    return fetch(data)


def row(page, project_id):
    return next(r for r in page.split('<tr>') if '<td>%d</td>' % project_id in r)


def click(page, project_id, button):
    return post(page, re.search(r"__doPostBack\(&#39;(\S+%s)&#39;" % button, row(page, project_id)).group(1))


def projects(status, *due_years):
    # Adds projects (ID, year due) of one status and lists that status.
    db.executemany("INSERT INTO Project VALUES (?, 'p', ?, ?, 10000)", [(i, status, '%d-01-01' % year) for i, year in due_years])
    return post(fetch(), 'ddlProjectStatus', ddlProjectStatus=status)


def status(project_id):
    return db.execute('SELECT Status FROM Project WHERE ID=?', (project_id,)).fetchone()[0]


class PageTests(unittest.TestCase):
    def test_list_by_status_with_its_button(self):
        self.assertIn('>冻结(锁定)<', row(projects('FUNDRAISING', (1, 2030)), 1))
        self.assertIn('>解冻(解锁)<', row(projects('FORBIDDEN', (2, 2030)), 2))
        # Any other status: disabled.
        self.assertIn('"aspNetDisabled"></a>', row(projects('FAILED', (3, 2020)), 3))

    def test_lock(self):
        self.assertNotIn('<td>10</td>', click(projects('FUNDRAISING', (10, 2030)), 10, 'lbtnLock'))
        self.assertEqual(status(10), 'FORBIDDEN')

    def test_unlock_by_due_date_and_backings(self):
        db.execute('INSERT INTO ProjectBack VALUES (1, 21, 7000), (2, 21, 5000), (3, 22, 9000)')
        page = projects('FORBIDDEN', (20, 2030), (21, 2020), (22, 2020))
        for project_id, expected in [(20, 'FUNDRAISING'), (21, 'SUCCESSFUL'), (22, 'FAILED')]:
            page = click(page, project_id, 'lbtnLock')
            self.assertEqual(status(project_id), expected)

    def test_cancel(self):
        click(projects('FORBIDDEN', (30, 2030)), 30, 'lbtnCancel')
        self.assertEqual(status(30), 'FUNDRAISING')

    def test_own_proposals(self):
        db.execute("INSERT INTO ProjectProposal VALUES (1, 'mine', 'AUDITING', 1), (2, 'passed', 'PASSED', 1), (3, 'theirs', 'AUDITING', 2)")
        page = post(fetch(), 'menuTabs', '1')
        self.assertIn('<td>mine</td>', page)
        self.assertNotIn('theirs', page)
        self.assertIn('<td>passed</td>', post(page, 'ddlProposal', ddlProposal='PASSED'))

    def test_company_projects(self):
        db.execute("INSERT INTO CompanyProject VALUES (1, 'audited', 'AUDITING'), (2, 'rejected', 'REJECTED')")
        page = post(fetch(), 'menuTabs', '2')
        self.assertIn('<td>audited</td>', page)
        self.assertNotIn('rejected', page)
        self.assertIn('<td>rejected</td>', post(page, 'ddlCompanyProjectStatus', ddlCompanyProjectStatus='REJECTED'))

    def test_tab_switch_shows_messages(self):
        db.execute("INSERT INTO Message VALUES (1, 1, 'PROPOSAL', 'proposal'), (2, 1, 'PROJECT', 'project'), (3, 2, 'PROPOSAL', 'others')")
        page = post(fetch(), 'menuTabs', '1')
        self.assertIn('<p>proposal</p>', page)
        self.assertNotIn('others', page)
        self.assertIn('<p>project</p>', post(page, 'menuTabs', '0'))
